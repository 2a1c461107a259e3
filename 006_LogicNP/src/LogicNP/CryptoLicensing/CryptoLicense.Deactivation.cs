/*
 * Handles license deactivation, the per-license records it keeps in the Windows registry, and the
 * license service calls for deactivation, enable, disable, ping and time checks. Deactivate and
 * DeactivateLocally require a valid signature and then write a deactivation record under a CLSID
 * key derived from LicenseKey. They return an activation code built from codeSalt and keyMaterial,
 * which ActivateLicenseKey can later check and unpack. Registry access tries HKEY_CLASSES_ROOT
 * first and falls back to the per-user Software\Classes tree. The record id is computed once and
 * cached in deactivationRecordId. Most failures are stored in StatusExceptions under a status
 * instead of being thrown to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using Licensing;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Sends the ". Deactivate" action with only ClientToken and returns the reply exactly as
        /// received, without decrypting it; an empty reply or any exception gives null, and the
        /// exception is kept under LicenseStatus.Deactivated.
        /// </summary>
        public string
        DeactivateCustomerDeployedLicenseService()
        {
            try
            {
                ValidateSignature();
                string[] paramKeys =
                {
                    "und_LicenseAction"
                };
                string[] paramValues =
                {
                    ClientToken
                };
                string result = QueryWebService(". Deactivate",
                    paramKeys, paramValues);

                if (!CryptoUtil.IsNullOrEmpty
                    (result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.Deactivated] = ex;
            }

            return null;
        }

        /// <summary>
        /// The local record is written before the service is asked, and it is removed again unless
        /// the service confirms. If record creation fails, the reply is empty or "false", or
        /// anything throws, DeleteDeactivationRecord runs and null is returned. A reply that
        /// decrypts to text other than "true" or "false" makes bool.Parse throw, and that exception
        /// is stored under Deactivated like the others.
        /// </summary>
        public string Deactivate()
        {
            bool result = false;
            try
            {
                EnsureSignatureValid();
                if (CreateDeactivationRecordLocally())
                {
                    string[] paramKeys =
                    {
                        "und_LicenseKey",
                        "und_MachineID",
                        "und_LicenseAction"
                    };
                    // The license-key slot carries the encrypted BuildRequestData output rather
                    // than LicenseKey itself, and the machine id is the local machine code sent as
                    // Base64.
                    string[] paramValues =
                    {
                        EncryptString(BuildRequestData()),
                        Convert.ToBase64String(GetLocalMachineCode()),
                        ClientToken
                    };
                    string resultString = QueryWebService(
                        ". Deactivate",
                        paramKeys, paramValues);
                    if (!CryptoUtil.IsNullOrEmpty
                        (resultString))
                    {
                        resultString = DecryptString(resultString);
                        if (!CryptoUtil.IsNullOrEmpty
                            (resultString))
                            result = bool.Parse(resultString);
                    }
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.Deactivated] = ex;
            }

            // Only a confirmed deactivation yields a code, so a null return always leaves no local
            // record behind, as far as the delete succeeds.
            if (result) return BuildActivationCode();
            DeleteDeactivationRecord();
            return null;
        }

        /// <summary>
        /// Throws the stored SignatureInvalid exception when there is one, so callers see the
        /// original reason; otherwise it throws a generic exception. The deactivation methods catch
        /// either one and record it under Deactivated.
        /// </summary>
        void
        EnsureSignatureValid()
        {
            if (!ValidateSignature())
            {
                Exception exception = GetStatusException(
                    LicenseStatus.SignatureInvalid);
                if (exception != null) throw exception;
                throw new Exception("");
            }
        }

        /// <summary>
        /// Same steps as Deactivate without the service round trip, so the record written here
        /// stays in place and the code is returned at once. It returns null if the signature is
        /// invalid or the record cannot be created.
        /// </summary>
        public string DeactivateLocally()
        {
            try
            {
                EnsureSignatureValid();
                if (CreateDeactivationRecordLocally())
                {
                    return BuildActivationCode();
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.Deactivated] = ex;
            }
            return null;
        }

        /// <summary>
        /// The code bytes are Digest(ComputeHash(codeSalt, keyMaterial)) followed by codeSalt,
        /// encoded to text and passed through InsertSeparators in groups of 5. ActivateLicenseKey
        /// reads the first 8 decoded bytes as the check value and the rest as the data, so this
        /// layout and that split must stay in step. Any exception is swallowed and gives null.
        /// </summary>
        internal string BuildActivationCode()
        {
            try
            {
                byte[][] components = new byte[2][];
                components[0] = codeSalt;
                components[1] = keyMaterial;
                byte[] encrypted = BlockCipher
                    .ComputeHash(components,
                    32771);
                encrypted = CryptoUtil
                    .Digest(encrypted);
                byte[][] components2 = new byte[2][];
                components2[0] = encrypted;
                components2[1] = codeSalt;
                byte[] value = CryptoUtil
                    .Combine(components2);
                string resolve = CryptoUtil
                    .Encode(value);
                resolve = CryptoUtil
                    .InsertSeparators(resolve, "",
                    5, false);
                return resolve;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Reverses BuildActivationCode. Example: a code that decodes to 20 bytes gives an 8-byte
        /// left part and a 12-byte right part. The right part is hashed with keyMaterial and
        /// digested, and the first 8 bytes of that result must equal the left part. On a match the
        /// right part is passed to DecryptLicenseKey, LicenseKey is cleared, and the object is
        /// marked valid and activated.
        /// </summary>
        internal bool ActivateLicenseKey(
            string deactivationRecordID)
        {
            try
            {
                byte[] buffer = CryptoUtil
                    .Decode(deactivationRecordID);

                // A decoded buffer shorter than 8 bytes makes this copy throw, and the catch turns
                // that into false.
                byte[] left = new byte[8];
                Buffer.BlockCopy(buffer, 0, left, 0, 8);

                byte[] right = new byte[buffer.Length - 8];
                Buffer.BlockCopy(buffer, 8, right, 0, right.Length);

                byte[][] components = new byte[2][];
                components[0] = right;
                components[1] = keyMaterial;
                byte[] verification =
                    BlockCipher
                    .ComputeHash(components,
                    32771);

                verification =
                    CryptoUtil
                    .Digest(verification);

                // Only left.Length, that is 8, bytes are compared, so the digest must be at least
                // that long.
                if (!CryptoUtil
                    .BytesEqual(left, 0,
                    verification, 0, left.Length))
                {
                    return false;
                }

                // State is changed only after the check passes, so a bad code leaves the license
                // fields untouched.
                DecryptLicenseKey(right);

                LicenseKey =
                    String.Empty;
                Status2 =
                    LicenseStatus.Valid;
                licenseType =
                    LicenseType.Activated;
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The GUID depends on LicenseKey concatenated with recordKey. OpenCustomInfoKey uses the
        /// same concatenation with the suffix "1".
        /// </summary>
        public string GetRecordGUID(string recordKey)
        {
            return CryptoUtil.ToGuidString(
                LicenseKey + recordKey);
        }

        /// <summary>
        /// The id is computed with the two-argument ToGuidString overload only on first use and
        /// then cached. Later changes to LicenseKey do not change it.
        /// </summary>
        void EnsureRecordId()
        {
            if (deactivationRecordId == null)
                deactivationRecordId =
                    CryptoUtil
                    .ToGuidString(
                    LicenseKey, true);
        }

        /// <summary>
        /// Any error in computing the id or reading the registry is reported as "no record".
        /// </summary>
        internal bool HasDeactivationRecord()
        {
            try
            {
                EnsureRecordId();
                return
                    IsDeactivationRecordPresent(
                    deactivationRecordId);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Looks for a key named "CLSID\{" plus the id, with no closing brace, first in
        /// HKEY_CLASSES_ROOT and then in HKEY_CURRENT_USER\Software\Classes. Open errors such as
        /// denied access are swallowed and treated as absent. Being virtual, it can be overridden
        /// together with the create and delete methods to store records elsewhere.
        /// </summary>
        public virtual bool IsDeactivationRecordPresent(
            string recordID)
        {
            try
            {
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
                    "CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch
            {
            }

            try
            {
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    "Software\\Classes\\CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        internal bool CreateDeactivationRecordLocally()
        {
            EnsureRecordId();
            return CreateDeactivationRecord(deactivationRecordId);
        }

        /// <summary>
        /// A failure under HKEY_CLASSES_ROOT, which may need elevated rights, is ignored and the
        /// per-user tree is tried instead. Only a failure there is rethrown, wrapped with a
        /// message. Deactivate and DeactivateLocally then record it under Deactivated.
        /// </summary>
        public virtual bool CreateDeactivationRecord(
            string recordID)
        {
            try
            {
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(
                    "CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch
            {
            }
            try
            {
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                    "Software\\Classes\\CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new
                    Exception("Error creating local deactivation record: " +
                    ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Uses the cached id and turns any exception into false.
        /// </summary>
        public bool DeleteDeactivationRecord()
        {
            try
            {
                EnsureRecordId();
                return
                    DeleteDeactivationRecord(deactivationRecordId);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the record from both hives regardless of which one holds it. With
        /// throwOnMissingSubKey set to false, a missing key counts as success.
        /// </summary>
        public virtual bool DeleteDeactivationRecord(
            string recordID)
        {
            bool successful1 = false;

            bool successful2 = false;
            try
            {
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(
                    "CLSID\\{" + recordID, false);
                successful1 = true;
            }
            catch
            {
            }

            try
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(
                    "Software\\Classes\\CLSID\\{" + recordID, false);
                successful2 = true;
            }
            catch
            {
            }

            // True when either delete call returned without throwing.
            if (!successful1) return successful2;

            return true;
        }

        /// <summary>
        /// Returns null when the ". Ping" call completes and the caught exception otherwise. The
        /// reply content is not examined.
        /// </summary>
        public Exception PingLicenseService()
        {
            Exception exception = null;
            try
            {
                string[] paramKeys = { "und_LicenseAction" };
                string[] paramValues =
                {
                    ClientToken
                };
                string result = QueryWebService("Ping",
                    paramKeys, paramValues);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            return exception;
        }

        /// <summary>
        /// Unlike Deactivate, this sends the encrypted LicenseKey itself together with the machine
        /// code. The decrypted reply is parsed as a bool. Empty replies and errors give false, and
        /// errors are kept under NotValidated.
        /// </summary>
        public bool EnableInLicenseService()
        {
            try
            {
                string[] paramKeys =
                {
                    "und_LicenseKey",
                    "und_MachineID",
                    "und_LicenseAction"
                };
                string[] paramValues =
                {
                    EncryptString(LicenseKey),
                    Convert.ToBase64String(GetLocalMachineCode()),
                    ClientToken
                };
                string result = QueryWebService(". Enabled",
                    paramKeys, paramValues);
                if (!CryptoUtil.IsNullOrEmpty
                    (result))
                {
                    result = DecryptString(result);
                    if (!CryptoUtil.IsNullOrEmpty
                        (result))
                        return bool.Parse(result);
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.NotValidated] = ex;
            }
            return false;
        }

        /// <summary>
        /// Mirrors EnableInLicenseService with the ". Disabled" action. It returns the service's
        /// decrypted bool answer, or false on an empty reply or an error.
        /// </summary>
        public bool DisableInLicenseService()
        {
            try
            {
                string[] paramKeys = 
                {
                    "und_LicenseKey",
                    "und_MachineID",
                    "und_LicenseAction"
                };
                string[] paramValues = 
                {
                    EncryptString(LicenseKey),
                    Convert.ToBase64String(GetLocalMachineCode()),
                    ClientToken
                };
                string result = QueryWebService(". Disabled",
                    paramKeys, paramValues);
                if (!CryptoUtil.IsNullOrEmpty
                    (result))
                {
                    result = DecryptString(result);
                    if (!CryptoUtil.IsNullOrEmpty
                        (result))
                        return bool.Parse(result);
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.NotValidated] = ex;
            }
            return false;
        }

        /// <summary>
        /// Asks the service for its time and compares it with the local UTC clock.
        /// </summary>
        bool
        CheckLocalTime()
        {
            try
            {
                string[] paramKeys =
                {
                    "und_LicenseAction"
                };
                string[] paramValues =
                {
                    ClientToken
                };
                string result = QueryWebService(". UpdateLocalTime",
                    paramKeys, paramValues);
                if (!CryptoUtil.IsNullOrEmpty
                    (result))
                {
                    result = DecryptString(result);
                    if (!CryptoUtil.IsNullOrEmpty
                        (result))
                    {
                        // The decrypted reply is read as a Windows file time, which counts
                        // 100-nanosecond ticks since 1601 UTC, and converted to a UTC DateTime.
                        long local1 = long.Parse(result);
                        DateTime local2 = DateTime.FromFileTimeUtc(local1);
                        DateTime local3 = DateTime.UtcNow;
                        TimeSpan local4 = local2 - local3;
                        // The limit includes exactly 4 hours. Example: server time 12:00 and local
                        // time 16:30 UTC give -4.5 hours, so the exception below is thrown,
                        // caught, stored under LocalTimeInvalid, and false is returned. An empty
                        // reply returns false without storing anything.
                        if (Math.Abs(local4.TotalHours) <= 4)
                            return true;
                        // Argument {1} is the server time and {0} the local time, matching the
                        // labels. Format U prints the full date and time in universal time.
                        throw new Exception(string.Format(
                            "Server time: {1:U}\nLocal time: {0:U}\n\nYour system time is off by more than 4 hours.",
                            local3, local2));
                    }
                }
            }
            catch (Exception ex)
            {
                StatusExceptions[LicenseStatus.LocalTimeInvalid] = ex;
            }
            return false;
        }

        /// <summary>
        /// Reads and writes ClientToken directly, so the token sent with every service call is
        /// whatever is set here. A null value is stored as String.Empty.
        /// </summary>
        public string LicenseServiceSettingsFilePath
        {
            get { return ClientToken; }
            set
            {
                ClientToken = value;
                if (ClientToken == null)
                    ClientToken = String.Empty;
            }
        }

        /// <summary>
        /// The Synchronized accessors lock the instance while a handler is added or removed.
        /// </summary>
        public event LoadSaveCustomInfoEventHandler OnLoadCustomInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                loadCustomInfoHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                loadCustomInfoHandler -= value;
            }
        }

        /// <summary>
        /// Handlers receive args with no data. If any handler sets HandledFlag, its DataBytes is
        /// returned as is, even when null, and the registry is not read. Otherwise the key's
        /// default value is read, and a value that is not a byte array comes back as null.
        /// </summary>
        protected internal virtual byte[] LoadCustomInfo()
        {
            if (loadCustomInfoHandler != null)
            {
                LoadSaveCustomInfoEventArgs args =
                    new LoadSaveCustomInfoEventArgs(null);
                loadCustomInfoHandler(this, args);
                if (args.HandledFlag)
                    return args.DataBytes;
            }
            using (
                Microsoft.Win32.RegistryKey key =
                OpenCustomInfoKey(false))
            {
                if (key != null)
                {
                    object val = key.GetValue(null);
                    return val as byte[];
                }
            }
            return null;
        }

        public event LoadSaveCustomInfoEventHandler OnSaveCustomInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                saveCustomInfoHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                saveCustomInfoHandler -= value;
            }
        }

        /// <summary>
        /// When a handler sets HandledFlag, the registry is not written. If neither hive can be
        /// opened, the data is silently not saved.
        /// </summary>
        protected internal virtual void SaveCustomInfo(byte[] info)
        {
            if (saveCustomInfoHandler != null)
            {
                LoadSaveCustomInfoEventArgs args =
                    new LoadSaveCustomInfoEventArgs(info);
                saveCustomInfoHandler(this, args);
                if (args.HandledFlag) return;
            }

            using (
                Microsoft.Win32.RegistryKey key =
                OpenCustomInfoKey(true))
            {
                if (key != null)
                    key.SetValue(null, info);
            }
        }

        /// <summary>
        /// The id comes from LicenseKey plus "1", so this key is kept apart from the evaluation
        /// key, whose id comes from LicenseKey alone. Unlike the deactivation record, this path
        /// closes the brace and adds a fixed subkey name. Errors in either hive are swallowed, so
        /// the result is null when both fail. The caller owns the returned key and disposes of it.
        /// </summary>
        Microsoft.Win32.RegistryKey OpenCustomInfoKey(
            bool create)
        {
            string recordID =
                CryptoUtil.ToGuidString(
                LicenseKey + "1");
            Microsoft.Win32.RegistryKey key = null;
            try
            {
                if (create)
                {
                    key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(
                        "CLSID\\{" + recordID + "}\\e16a540e9f6c4b15ba65440bd3c8e574");
                }
                else
                    key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
                        "CLSID\\{" + recordID + "}\\e16a540e9f6c4b15ba65440bd3c8e574", false);
            }
            catch
            {
            }
            if (key == null)
            {
                try
                {
                    if (create)
                        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                            "Software\\Classes\\CLSID\\{" + recordID +
                            "}\\e16a540e9f6c4b15ba65440bd3c8e574");
                    else
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                            "Software\\Classes\\CLSID\\{" + recordID +
                            "}\\e16a540e9f6c4b15ba65440bd3c8e574", false);
                }
                catch
                {
                }
            }
            return key;
        }

        public event LoadSaveEvaluationInfoEventHandler OnLoadEvaluationInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                loadEvaluationInfoHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                loadEvaluationInfoHandler -= value;
            }
        }

        /// <summary>
        /// Same handler-then-registry order as LoadCustomInfo, but for evaluation data stored under
        /// OpenEvaluationInfoKey.
        /// </summary>
        protected internal virtual byte[] LoadEvaluationInfo()
        {
            if (loadEvaluationInfoHandler != null)
            {
                LoadSaveEvaluationInfoEventArgs args =
                    new LoadSaveEvaluationInfoEventArgs(null);
                loadEvaluationInfoHandler(this, args);
                if (args.HandledFlag)
                    return args.DataBytes;
            }
            using (
                Microsoft.Win32.RegistryKey key =
                OpenEvaluationInfoKey(false))
            {
                if (key != null)
                {
                    object val = key.GetValue(null);
                    return val as byte[];
                }
            }
            return null;
        }

        public event LoadSaveEvaluationInfoEventHandler OnSaveEvaluationInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                saveEvaluationInfoHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                saveEvaluationInfoHandler -= value;
            }
        }

        /// <summary>
        /// Same handler-then-registry order as SaveCustomInfo. An unhandled save writes the key's
        /// default value.
        /// </summary>
        protected internal virtual void SaveEvaluationInfo(byte[] info)
        {
            if (saveEvaluationInfoHandler != null)
            {
                LoadSaveEvaluationInfoEventArgs args =
                    new LoadSaveEvaluationInfoEventArgs(info);
                saveEvaluationInfoHandler(this, args);
                if (args.HandledFlag) return;
            }

            using (
                Microsoft.Win32.RegistryKey key =
                OpenEvaluationInfoKey(true))
            {
                if (key != null)
                    key.SetValue(null, info);
            }
        }

        /// <summary>
        /// Same hive order as OpenCustomInfoKey. Here the HKEY_CURRENT_USER attempt is not inside a
        /// try, so errors from it reach LoadEvaluationInfo or SaveEvaluationInfo and their callers.
        /// </summary>
        Microsoft.Win32.RegistryKey OpenEvaluationInfoKey(
            bool create)
        {
            string recordID =
                CryptoUtil.ToGuidString(
                LicenseKey);
            Microsoft.Win32.RegistryKey key = null;
            try
            {
                if (create)
                    key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(
                        "CLSID\\{" + recordID + "}\\e16a540e9f6c4b15ba65440bd3c8e574");
                else
                    key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
                        "CLSID\\{" + recordID + "}\\e16a540e9f6c4b15ba65440bd3c8e574", false);
            }
            catch
            {
            }
            if (key == null)
            {
                if (create)
                    key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                        "Software\\Classes\\CLSID\\{" + recordID +
                        "}\\e16a540e9f6c4b15ba65440bd3c8e574");
                else
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                        "Software\\Classes\\CLSID\\{" + recordID +
                        "}\\e16a540e9f6c4b15ba65440bd3c8e574", false);
            }
            return key;
        }

        /// <summary>
        /// The getter runs ValidateSignature before returning the field.
        /// </summary>
        public string AllowedDomains
        {
            get
            {
                bool result1 =
                    ValidateSignature();
                return allowedDomains;
            }
            // Allowed only while IsConfigurable. A non-empty value sets the AllowedDomains flag. A
            // null or empty value keeps only the flags listed below, and AllowedDomains is not
            // among them, so that bit is cleared.
            set
            {
                if (!IsConfigurable)
                    throw new InvalidOperationException(
                        "Cannot modify CryptoLicense object's property values after the license validation function was completed.");
                allowedDomains = value;
                if (
                    allowedDomains != null
                    && allowedDomains.Length > 0)
                {
                    Flags |=
                        LicenseFlags.AllowedDomains;
                }
                else
                    Flags &=
                        LicenseFlags.ValidLicense
                        | LicenseFlags.ValidDeactivationRecord
                        | LicenseFlags
                        .InvalidDeactivationRecordKey
                        | LicenseFlags.ValidMachineCode
                        | LicenseFlags.InvalidMachineCode
                        | LicenseFlags.ActiveEvaluation
                        | LicenseFlags.EvaluationAllowed
                        | LicenseFlags.ProfileNameDefined
                        | LicenseFlags.UserNameDefined
                        | LicenseFlags.FloatingLicense
                        | LicenseFlags.FloatingNetworkTimeout
                        | LicenseFlags
                        .ProductCodeIncluded
                        | LicenseFlags
                        .ValidProductCode
                        | LicenseFlags
                        .BlackListedKey
                        | LicenseFlags
                        .BlackListed
                        | LicenseFlags
                        .CustomDataIncluded
                        | LicenseFlags
                        .ValidNetworkTime
                        | LicenseFlags
                        .InvalidNetworkTime
                        | LicenseFlags
                        .LocalNetworkTimeMismatch
                        | LicenseFlags
                        .NetworkTimeExpire
                        | LicenseFlags.ExpiryDateDefined
                        | LicenseFlags.UsageDaysLimited
                        | LicenseFlags.ExecutionsLimited
                        | LicenseFlags.InstancesLimited
                        | LicenseFlags.CheckLocalTime
                        | LicenseFlags.FeaturesDefined
                        | LicenseFlags.UserDataIncluded
                        | LicenseFlags.MachineCodeBound
                        | LicenseFlags.RunTimeLimited
                        | LicenseFlags.EmbeddedDataIncluded
                        | LicenseFlags.ServiceUrlDefined;
            }
        }

        /// <summary>
        /// Reports the AllowedDomains bit in Flags after running ValidateSignature.
        /// </summary>
        public bool HasAllowedDomains
        {
            get
            {
                bool result =
                    ValidateSignature();
                return (
                    (Flags &
                    LicenseFlags.AllowedDomains) ==
                    LicenseFlags.AllowedDomains);
            }
        }

        /// <summary>
        /// Read-only here. The getter runs ValidateSignature before returning the field.
        /// </summary>
        public string ProfileName
        {
            get
            {
                bool result1 =
                    ValidateSignature();
                return profileName;
            }
        }

        /// <summary>
        /// Uses profileFlags, separate from Flags. The setter only toggles the ProfileNameDefined
        /// bit and, like AllowedDomains, is refused once IsConfigurable is false.
        /// </summary>
        public bool HasProfileName
        {
            get
            {
                bool result =
                    ValidateSignature();
                return (
                    (profileFlags &
                    ProfileFlags.ProfileNameDefined) ==
                    ProfileFlags.ProfileNameDefined);
            }
            set
            {
                if (!IsConfigurable)
                    throw new InvalidOperationException(
                        "Cannot modify CryptoLicense object's property values after the license validation function was completed.");
                if (value)
                {
                    profileFlags |=
                        ProfileFlags.ProfileNameDefined;
                }
                else
                    profileFlags &=
                        ~ProfileFlags.ProfileNameDefined;
            }
        }
    }
}
