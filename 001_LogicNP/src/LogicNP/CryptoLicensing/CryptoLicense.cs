/*
 * Holds the editable properties of a license. Each getter first calls Decode and then reads a
 * backing field. Each setter first checks IsEditable, then writes its field and sets or clears the
 * matching bit in LicenseFeatureFlags, so the Has* properties that test a bit stay in step with
 * the values. To clear a bit, a setter ANDs the flags with a long mask that names every other
 * flag; any flag not named in that mask is cleared as well. Machine code checks run from
 * IsMachineCodeValid through ValidateMachineCode, which lets a subscribed handler decide each
 * match before falling back to comparing strings.
 */
using System;
using Licensing;

namespace LogicNP.CryptoLicensing {
    /// <summary>
    /// This class represents a software license for a CryptoLicensing library implementation.
    /// </summary>
    public partial class CryptoLicense {

        #region Internal Properties

        /// <summary>
        /// Write-only property: it has no getter, so reads go through HasFeaturesEx or the
        /// FeatureBytes field itself.
        /// </summary>
        internal byte[] FeaturesEx {
            set {
                // Every setter in this class begins with this guard, so the IsEditable state must
                // be true before any assignment. Otherwise nothing changes and an
                // InvalidOperationException is thrown.
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");
                // The limit is 255 bytes at 8 bits each, which gives the 2040 features in the
                // message. A null value passes this check and reaches the trim step below.
                if (value != null && value.Length > 255)
                    throw new Exception("A maximum of 2040 features (255 bytes) are supported");

                // The trailing zero bytes are trimmed before storing. An array of only zero bytes
                // can end up empty, and then the else branch below clears the extended-features
                // bit, just as a null value would.
                FeatureBytes = LicenseUtilities.TrimTrailingZeros(value);

                // Update LicenseFeature flags

                if (!LicenseUtilities.IsNullOrEmpty(FeatureBytes))
                    LicenseFeatureFlags |= LicenseFlags.ExtendedFeaturesLicensing;
                else {
                    // The mask keeps only the flags it names, and ExtendedFeaturesLicensing is not
                    // among them, so this AND clears that bit.
                    LicenseFeatureFlags &= (
                        LicenseFlags.PerFeatureLicensing |
                        LicenseFlags.UserNameLicensing |
                        LicenseFlags.UserCompanyLicensing |
                        LicenseFlags.UserEmailLicensing |
                        LicenseFlags.UserEmailVerifiedLicensing |
                        LicenseFlags.ExpirationLicensing |
                        LicenseFlags.MachineCodeLicensing |
                        LicenseFlags.UserPhoneLicensing |
                        LicenseFlags.UserPhoneVerifiedLicensing |
                        LicenseFlags.UserAddressLicensing |
                        LicenseFlags.MetaDataLicensing |
                        LicenseFlags.SubscriptionLicensing |
                        LicenseFlags.RenewalLicensing |
                        LicenseFlags.UserDataLicensing |
                        LicenseFlags.AccessExpirationLicensing |
                        LicenseFlags.ValidMachineCodesLicensing |
                        LicenseFlags.DeviceCodeLicensing |
                        LicenseFlags.DeviceLimitLicensing |
                        LicenseFlags.ActivationLimitLicensing |
                        LicenseFlags.MaxUsageDaysLicensing |
                        LicenseFlags.MaxUniqueUsageDaysLicensing |
                        LicenseFlags.MaxExecutionsLicensing |
                        LicenseFlags.MaxInstancesLicensing |
                        LicenseFlags.ProductVersionLicensing |
                        LicenseFlags.RemoteValidationLicensing |
                        LicenseFlags.FloatingLeasePeriodLicensing |
                        LicenseFlags.EvaluationLicensing |
                        LicenseFlags.DomainLicensing |
                        LicenseFlags.ServerLicensing |
                        LicenseFlags.HardwareLockLicensing |
                        LicenseFlags.NetworkLicensing);
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns true if the license instance has feature bytes.
        /// </summary>
        public bool HasFeaturesEx {
            get {

                // HasFeaturesEx is true only when the decoded byte array is non-null and holds at
                // least one byte; an empty or null array both give false.
                Decode();

                return
                    FeatureBytes != null &&
                    FeatureBytes.Length != 0;
            }
        }

        /// <summary>
        /// Returns the license features.
        /// </summary>
        public LicenseFeatures Features {
            // The getter returns FeatureSet as it stands after Decode.
            get {

                Decode();
                return FeatureSet;
            }
            // Any nonzero FeatureSet turns on PerFeatureLicensing. Zero clears it through the mask
            // below, which leaves out only that flag.
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");
                FeatureSet = value;

                // Update LicenseFeature flags

                if (FeatureSet != 0)
                    LicenseFeatureFlags |= LicenseFlags.PerFeatureLicensing;
                else {
                    // Same masking scheme as in FeaturesEx, but here the one missing name is
                    // PerFeatureLicensing.
                    LicenseFeatureFlags &= (
                        LicenseFlags.UserNameLicensing |
                        LicenseFlags.UserCompanyLicensing |
                        LicenseFlags.UserEmailLicensing |
                        LicenseFlags.UserEmailVerifiedLicensing |
                        LicenseFlags.ExpirationLicensing |
                        LicenseFlags.MachineCodeLicensing |
                        LicenseFlags.UserPhoneLicensing |
                        LicenseFlags.UserPhoneVerifiedLicensing |
                        LicenseFlags.UserAddressLicensing |
                        LicenseFlags.MetaDataLicensing |
                        LicenseFlags.SubscriptionLicensing |
                        LicenseFlags.RenewalLicensing |
                        LicenseFlags.UserDataLicensing |
                        LicenseFlags.AccessExpirationLicensing |
                        LicenseFlags.ValidMachineCodesLicensing |
                        LicenseFlags.DeviceCodeLicensing |
                        LicenseFlags.DeviceLimitLicensing |
                        LicenseFlags.ActivationLimitLicensing |
                        LicenseFlags.MaxUsageDaysLicensing |
                        LicenseFlags.MaxUniqueUsageDaysLicensing |
                        LicenseFlags.MaxExecutionsLicensing |
                        LicenseFlags.MaxInstancesLicensing |
                        LicenseFlags.ExtendedFeaturesLicensing |
                        LicenseFlags.ProductVersionLicensing |
                        LicenseFlags.RemoteValidationLicensing |
                        LicenseFlags.FloatingLeasePeriodLicensing |
                        LicenseFlags.EvaluationLicensing |
                        LicenseFlags.DomainLicensing |
                        LicenseFlags.ServerLicensing |
                        LicenseFlags.HardwareLockLicensing |
                        LicenseFlags.NetworkLicensing);
                }
            }
        }

        /// <summary>
        /// Returns true if the license instance has a features license.
        /// </summary>
        public bool HasFeatures {
            get {

                Decode();

                // Tests the feature value itself, not the PerFeatureLicensing bit, so the two can
                // differ if the flags are changed some other way.
                return FeatureSet != 0;
            }
        }

        /// <summary>
        /// Date license was generated.
        /// </summary>
        public DateTime DateGenerated {
            get {

                Decode();

                return GeneratedTime;
            }
        }

        /// <summary>
        /// Returns the license ID as a long.
        /// </summary>
        public long ID {
            // The ID is the generation time as a Windows file time, counted in 100-nanosecond
            // ticks since 1601 UTC.
            get {
                Decode();

                // DateTime.MinValue comes before 1601, and ToFileTime would throw for it, so an
                // unset generation time is reported as 0 instead.
                if (GeneratedTime == DateTime.MinValue)
                    return 0;

                // ToFileTime treats GeneratedTime as local time and converts it to UTC before
                // counting ticks.
                return GeneratedTime.ToFileTime();
            }
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                // FromFileTime reads the value as UTC ticks and returns local time, which is the
                // reverse of the getter's conversion. A negative value throws
                // ArgumentOutOfRangeException.
                GeneratedTime = DateTime.FromFileTime(value);
            }
        }

        /// <summary>
        /// Date license expires. 
        /// </summary>
        public DateTime DateExpires {
            get {

                // No expiry is shown by DateTime.MaxValue; HasDateExpires reads the flag, not this
                // value.
                Decode();

                return ExpiresAt;
            }
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                ExpiresAt = value;
                // Any date before DateTime.MaxValue counts as an expiring license. Assigning
                // MaxValue clears ExpirationLicensing through the mask, which leaves that flag
                // out.
                if (ExpiresAt < DateTime.MaxValue)
                    LicenseFeatureFlags |= LicenseFlags.ExpirationLicensing;
                else {
                    LicenseFeatureFlags &= (
                        LicenseFlags.PerFeatureLicensing |
                        LicenseFlags.UserNameLicensing |
                        LicenseFlags.UserCompanyLicensing |
                        LicenseFlags.UserEmailLicensing |
                        LicenseFlags.UserEmailVerifiedLicensing |
                        LicenseFlags.MachineCodeLicensing |
                        LicenseFlags.UserPhoneLicensing |
                        LicenseFlags.UserPhoneVerifiedLicensing |
                        LicenseFlags.UserAddressLicensing |
                        LicenseFlags.MetaDataLicensing |
                        LicenseFlags.SubscriptionLicensing |
                        LicenseFlags.RenewalLicensing |
                        LicenseFlags.UserDataLicensing |
                        LicenseFlags.AccessExpirationLicensing |
                        LicenseFlags.ValidMachineCodesLicensing |
                        LicenseFlags.DeviceCodeLicensing |
                        LicenseFlags.DeviceLimitLicensing |
                        LicenseFlags.ActivationLimitLicensing |
                        LicenseFlags.MaxUsageDaysLicensing |
                        LicenseFlags.MaxUniqueUsageDaysLicensing |
                        LicenseFlags.MaxExecutionsLicensing |
                        LicenseFlags.MaxInstancesLicensing |
                        LicenseFlags.ExtendedFeaturesLicensing |
                        LicenseFlags.ProductVersionLicensing |
                        LicenseFlags.RemoteValidationLicensing |
                        LicenseFlags.FloatingLeasePeriodLicensing |
                        LicenseFlags.EvaluationLicensing |
                        LicenseFlags.DomainLicensing |
                        LicenseFlags.ServerLicensing |
                        LicenseFlags.HardwareLockLicensing |
                        LicenseFlags.NetworkLicensing);
                }
            }
        }

        /// <summary>
        /// Floating leases lease period.  Use TimeSpan.FromDays(...), TimeSpan.FromHours(...), TimeSpan.FromMinutes(...) or TimeSpan.FromSeconds(...)
        /// to create a TimeSpan object for this property.
        /// </summary>
        public TimeSpan FloatingLeasePeriod {
            // The getter returns the stored TimeSpan after Decode. HasFloatingLeasePeriod reports
            // the flag bit instead.
            get {

                Decode();

                return FloatingLease;
            }
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                FloatingLease = value;
                // Only an exact zero clears FloatingLeasePeriodLicensing, because the mask leaves
                // that flag out. Any nonzero span, even a negative one, sets the flag.
                if (FloatingLease.Ticks == 0)
                    LicenseFeatureFlags &= (
                        LicenseFlags.PerFeatureLicensing |
                        LicenseFlags.UserNameLicensing |
                        LicenseFlags.UserCompanyLicensing |
                        LicenseFlags.UserEmailLicensing |
                        LicenseFlags.UserEmailVerifiedLicensing |
                        LicenseFlags.ExpirationLicensing |
                        LicenseFlags.MachineCodeLicensing |
                        LicenseFlags.UserPhoneLicensing |
                        LicenseFlags.UserPhoneVerifiedLicensing |
                        LicenseFlags.UserAddressLicensing |
                        LicenseFlags.MetaDataLicensing |
                        LicenseFlags.SubscriptionLicensing |
                        LicenseFlags.RenewalLicensing |
                        LicenseFlags.UserDataLicensing |
                        LicenseFlags.AccessExpirationLicensing |
                        LicenseFlags.ValidMachineCodesLicensing |
                        LicenseFlags.DeviceCodeLicensing |
                        LicenseFlags.DeviceLimitLicensing |
                        LicenseFlags.ActivationLimitLicensing |
                        LicenseFlags.MaxUsageDaysLicensing |
                        LicenseFlags.MaxUniqueUsageDaysLicensing |
                        LicenseFlags.MaxExecutionsLicensing |
                        LicenseFlags.MaxInstancesLicensing |
                        LicenseFlags.ExtendedFeaturesLicensing |
                        LicenseFlags.ProductVersionLicensing |
                        LicenseFlags.RemoteValidationLicensing |
                        LicenseFlags.EvaluationLicensing |
                        LicenseFlags.DomainLicensing |
                        LicenseFlags.ServerLicensing |
                        LicenseFlags.HardwareLockLicensing |
                        LicenseFlags.NetworkLicensing);
                else
                    LicenseFeatureFlags |= LicenseFlags.FloatingLeasePeriodLicensing;
            }
        }

        /// <summary>
        /// Returns true if the license instance has a floating lease period.
        /// </summary>
        public bool HasFloatingLeasePeriod {
            get {
                Decode();

                // Reads the flag bit, so it follows whatever the FloatingLeasePeriod setter or
                // Decode left in LicenseFeatureFlags.
                return (LicenseFeatureFlags & LicenseFlags.FloatingLeasePeriodLicensing) != 0;
            }
        }

        /// <summary>
        /// Date license was last used.
        /// </summary>
        public DateTime DateLastUsed {
            get {

                Decode();

                // The usage record is consulted only when DateLastUsedLicensing is set. No setter
                // in this class sets that bit, so it comes from Decode or other code.
                if ((LicenseFeatureFlags & LicenseFlags.DateLastUsedLicensing) != 0)
                    return UsageRecord.DateLastUsed;

                // DateTime.MinValue means no last-used date is recorded.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns true if the license instance has a date expires license.
        /// </summary>
        public bool HasDateExpires {
            get {

                Decode();

                return (LicenseFeatureFlags & LicenseFlags.ExpirationLicensing) != 0;
            }
        }

        /// <summary>
        /// Custom user data defined in code at license generation that can be read in application.
        /// </summary>
        public string UserData {
            get {

                Decode();

                return UserDataText;
            }
            // Unlike the other setters, this one changes no bit in LicenseFeatureFlags; it stores
            // the text exactly as given, null included.
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                UserDataText = value;
            }
        }

        /// <summary>
        /// Returns true if the license instance has a user data license.
        /// </summary>
        public bool HasUserData {
            get {

                Decode();

                // Presence depends on the text alone: null or empty means false, and any other
                // string means true.
                return !LicenseUtilities.IsNullOrEmpty(UserDataText);
            }
        }

        /// <summary>
        /// Returns the machine code the license is bound to.
        /// </summary>
        public byte[] MachineCode {
            get {

                Decode();

                // Returns the stored array itself; it is null after the setter has cleared the
                // code.
                return MachineCodeBytes;
            }
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                // A null or zero-length array unbinds the license from any machine. It clears the
                // stored bytes, and the mask clears MachineCodeLicensing by leaving it out.
                if (value == null || value.Length == 0) {
                    MachineCodeBytes = null;
                    LicenseFeatureFlags &= (
                        LicenseFlags.PerFeatureLicensing |
                        LicenseFlags.UserNameLicensing |
                        LicenseFlags.UserCompanyLicensing |
                        LicenseFlags.UserEmailLicensing |
                        LicenseFlags.UserEmailVerifiedLicensing |
                        LicenseFlags.ExpirationLicensing |
                        LicenseFlags.UserPhoneLicensing |
                        LicenseFlags.UserPhoneVerifiedLicensing |
                        LicenseFlags.UserAddressLicensing |
                        LicenseFlags.MetaDataLicensing |
                        LicenseFlags.SubscriptionLicensing |
                        LicenseFlags.RenewalLicensing |
                        LicenseFlags.UserDataLicensing |
                        LicenseFlags.AccessExpirationLicensing |
                        LicenseFlags.ValidMachineCodesLicensing |
                        LicenseFlags.DeviceCodeLicensing |
                        LicenseFlags.DeviceLimitLicensing |
                        LicenseFlags.ActivationLimitLicensing |
                        LicenseFlags.MaxUsageDaysLicensing |
                        LicenseFlags.MaxUniqueUsageDaysLicensing |
                        LicenseFlags.MaxExecutionsLicensing |
                        LicenseFlags.MaxInstancesLicensing |
                        LicenseFlags.ExtendedFeaturesLicensing |
                        LicenseFlags.ProductVersionLicensing |
                        LicenseFlags.RemoteValidationLicensing |
                        LicenseFlags.FloatingLeasePeriodLicensing |
                        LicenseFlags.EvaluationLicensing |
                        LicenseFlags.DomainLicensing |
                        LicenseFlags.ServerLicensing |
                        LicenseFlags.HardwareLockLicensing |
                        LicenseFlags.NetworkLicensing);
                }
                else {
                    // The given array is stored as it is, and the flag is set, so HasMachineCode
                    // and MachineCodeAsString both treat the license as bound from now on.
                    MachineCodeBytes = value;
                    LicenseFeatureFlags |= LicenseFlags.MachineCodeLicensing;
                }
            }
        }

        /// <summary>
        /// Returns machine code as a string (BASE64 encoded).
        /// </summary>
        public string MachineCodeAsString {
            get {

                Decode();

                // This reads the flag, not the bytes, so if the flag is clear the result is
                // string.Empty even when bytes are stored.
                if (HasMachineCode)
                    return Convert.ToBase64String(MachineCodeBytes);
                return string.Empty;
            }
            set {
                if (!IsEditable)
                    throw new InvalidOperationException("Setting a license property is not allowed.");

                // A null or empty string returns without changing anything. To unbind, assign null
                // to MachineCode instead.
                if (value == null || value.Length == 0)
                    return;
                // Convert.FromBase64String throws FormatException for text that is not valid
                // Base64, so nothing is stored in that case.
                byte[] b = Convert.FromBase64String(value);
                // Goes through the MachineCode setter, so the flag is updated the same way as for
                // a direct byte assignment.
                MachineCode = b;
            }
        }

        /// <summary>
        /// Returns true if the license instance has a machine code license.
        /// </summary>
        public bool HasMachineCode {
            get {

                Decode();

                return (LicenseFeatureFlags & LicenseFlags.MachineCodeLicensing) != 0;
            }
        }

        /// <summary>
        /// Lets you handle machine code validation.  The event is passed the local machine code and each stored machine code.
        /// Set Handled to true to use the result in ValidCode; otherwise the codes are compared for equality.
        /// </summary>
        public event IsMachineCodeValidEventHandler OnIsMachineCodeValid {
            // Handlers are combined into isMachineCodeValidHandler. ValidateMachineCode invokes
            // that delegate once for each stored code.
            add {
                isMachineCodeValidHandler += value;
            }
            remove {
                isMachineCodeValidHandler -= value;
            }
        }

        /// <summary>
        /// Returns whether or not the license has a valid machine code when used on the local computer. 
        /// </summary>
        /// <returns>Returns true if the machine code is valid on local computer.</returns>
        public virtual bool IsMachineCodeValid() {

            // Test to see if the stored machine code equals the local machine code

            try {
                // Any exception raised from here on, whether from fetching the local code, bad
                // Base64 or a failed match, is caught below and turned into a false result.
                string LocalMachineCode = GetLocalMachineCodeAsString();
                // A non-empty ValidMachineCodes value read from the user data takes priority over
                // the machine code stored in the license.
                string ValidMachineCodes = GetUserDataFieldValue("ValidMachineCodes", "#");
                // If neither source has a code, ValidateMachineCode returns at once, so a license
                // with no machine code passes on any machine.
                if (!LicenseUtilities.IsNullOrEmpty(ValidMachineCodes))
                    ValidateMachineCode(ValidMachineCodes, LocalMachineCode);
                else
                    ValidateMachineCode(MachineCodeAsString, LocalMachineCode);
            }
            catch (Exception ex) {
                // The exception is recorded under MachineCodeInvalid, so callers can see why the
                // check failed; any earlier entry under that key is overwritten.
                Errors[LicenseStatus.MachineCodeInvalid] = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests whether one of the stored machine codes matches the local machine code, throwing if none does.
        /// Called by CryptoLicense.IsMachineCodeValid.
        /// </summary>
        internal void ValidateMachineCode(string serverMachineCode, string localMachineCode) {
            // An empty list means nothing is bound, so it returns without throwing.
            if (LicenseUtilities.IsNullOrEmpty(serverMachineCode))
                return;

            // Stored codes are separated by semicolons; for example, "AAA=;BBB=" gives two entries
            // that are checked in order.
            string[] storedMachineCodes = serverMachineCode.Split(';');

            // API Test

            byte[] b1 = Convert.FromBase64String(localMachineCode);
            // The local code is decoded only once, before the loop; invalid Base64 there throws,
            // and the caller turns that into a false result. Each stored code is then tried in
            // turn, and the first match returns.
            foreach (string code in storedMachineCodes) {
                // With no handler subscribed, the loop skips straight to the exact string
                // comparison below.
                if (isMachineCodeValidHandler != null) {
                    // Each stored code is Base64-decoded only when a handler is present; a
                    // malformed entry throws FormatException here.
                    byte[] b2 = Convert.FromBase64String(code);

                    // Create event
                    IsMachineCodeValidEventArgs e = new IsMachineCodeValidEventArgs(b1, b2); 
                    // The handler gets the local bytes and one stored code's bytes, and may set
                    // Handled and ValidCode on the arguments.
                    isMachineCodeValidHandler(this, e);
                    // A handled result is final for this entry: ValidCode true accepts the
                    // license, and false moves on to the next code without the string comparison.
                    if (e.Handled) {
                        if (e.ValidCode)
                            return;
                        // Skips the string fallback, so a handler that says invalid cannot be
                        // overridden by an equal string.
                        continue;
                    }
                }

                // The fallback is an exact, case-sensitive comparison of the Base64 text. For
                // example, with local "BBB=" and stored "AAA=;BBB=", the second entry matches and
                // the method returns.
                if (code == localMachineCode) {
                    return;
                }
            }

            // If we reach this point, the valid machine code is not the local machine code

            throw new Exception("The license is not valid for this machine");
        }

        /// <summary>
        /// Determines if machine code is hashed or not.
        /// </summary>
        public bool UseHashedMachineCode {
            // A plain backing-field property; unlike the license data getters, it does not call
            // Decode.
            get {
                return useHashedMachineCode;
            }
            set {
                useHashedMachineCode = value;
            }
        }

        /// <summary>
        /// Determines whether to include the process Id when generating the machine code or not.
        /// </summary>
        public bool IncludeProcessIDInMachineCode {
            // Also a plain backing field with no Decode call and no IsEditable check, so it can be
            // changed on a read-only license.
            get {
                return includeProcessIdInMachineCode;
            }
            set {
                includeProcessIdInMachineCode = value;
            }
        }

        /// <summary>
        /// Lets you supply a custom local machine code to be used in machine code validation.
        /// </summary>
        public event GetLocalMachineCodeEventHandler OnGetLocalMachineCode {
            // Handlers are combined into getLocalMachineCodeHandler, the field that holds the
            // subscribed delegates.
            add {
                getLocalMachineCodeHandler += value;
            }
            remove {
                getLocalMachineCodeHandler -= value;
            }
        }

        #endregion
    }
}
