/*
 * Turns a binary license code into this license's properties, and from those properties derives a
 * signed run-time license code. LoadLicense reads a 32-bit flag word and then moves one cursor
 * through optional fields in a fixed order. Each field is read only when its flag bit is set;
 * otherwise the property gets a default. A nested block and an extended flag byte add further
 * optional fields. GetRunTimeLicenseCode checks the signature and returns a vendor-supplied code
 * if there is one. Otherwise it briefly masks the flags, rebuilds and signs a block with the
 * loaded key material, and then restores the flags.
 */
namespace LogicNP.CryptoLicensing {
    using Support;
    using System;
    using System.IO;
    using System.Text;
    using System.Reflection;

    public partial class CryptoLicense
    {
        /// <summary>
        /// The array is read with no bounds checks, so a truncated code makes BitConverter,
        /// BlockCopy or Encoding throw. If the code carries a signature and no run-time code,
        /// ValidationData must already be set, because the key-material length is taken from it.
        /// </summary>
        internal void LoadLicense(byte[] licenceCodeInBytes) {
            // Each field read must advance the cursor by exactly the width it consumed. Otherwise
            // every later field is read from the wrong position.
            Int32 offset = 0;

            // The first four bytes are always the flag word. BitConverter reads them in the
            // machine's byte order, and each later section depends on these bits.
            ActiveFeatureFlags = (LicenseFeatureFlags)BitConverter.ToUInt32(licenceCodeInBytes, offset);
            offset += 4;

            FeatureSet = LicenseFeatures.DoesNotMatter;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasFeatures) != 0) {
                // With HasFeatures set, bytes 4–7 hold the feature word and the cursor moves to 8.
                // Without it, the issue date (if present) starts at byte 4.
                FeatureSet = (LicenseFeatures)(Int32)BitConverter.ToUInt32(licenceCodeInBytes, offset);
                offset += 4;
            }

            GeneratedTime = DateTime.MinValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasIssueDate) != 0) {
                Int64 generatedTimeValue = BitConverter.ToInt64(licenceCodeInBytes, offset);
                // The stored value is a Windows file time: 100-nanosecond ticks since 1601 UTC,
                // converted to local time. A negative value makes FromFileTime throw.
                GeneratedTime = DateTime.FromFileTime(generatedTimeValue);
                offset += 8;
            }
            
            ExpirationDate = DateTime.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasExpiryDate) != 0) {
                Int64 expirationValue = BitConverter.ToInt64(licenceCodeInBytes, offset);
                ExpirationDate = DateTime.FromFileTime(expirationValue);
                offset += 8;
            }

            LicenseData2 = null;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasExtraData) != 0) {
                // The length is a signed 16-bit value. Bytes 05 00 give 5, so 5 bytes are copied
                // and the cursor advances 7 in total. A length above 32767 reads as negative, and
                // the array allocation then throws.
                Int32 dataLength = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
                LicenseData2 = new byte[dataLength];
                Buffer.BlockCopy(licenceCodeInBytes, offset, LicenseData2, 0, dataLength);
                offset += dataLength;
            }

            // Each absent 16-bit limit below defaults to Int16.MaxValue (32767). UsersLimit is the
            // exception.
            ProductLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxProjects) != 0) {
                ProductLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            BuildLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxUsers) != 0) {
                BuildLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            ServerLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxMachines) != 0) {
                ServerLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            ClientLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxDays) != 0) {
                ClientLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            InstancesLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxSeats) != 0) {
                // This limit is stored as one unsigned byte, so a present value lies between 0 and
                // 255, unlike the two-byte limits around it.
                InstancesLimit = licenceCodeInBytes[offset];
                offset += 1;
            }

            RuntimeLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxBuilds) != 0) {
                RuntimeLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            SessionLimit = Int16.MaxValue;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMaxRevisions) != 0) {
                SessionLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            // Unlike the other limits, this one defaults to 1 when its field is absent.
            UsersLimit = 1;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasLicenseVersion) != 0) {
                UsersLimit = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;
            }

            ExtraData = string.Empty;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasCustomerName) != 0) {
                // The string length is unsigned, so it can reach 65535. A zero length consumes
                // only the two length bytes and leaves ExtraData empty.
                Int32 stringLength = BitConverter.ToUInt16(licenceCodeInBytes, offset);
                offset += 2;
                if (stringLength > 0) {
                    ExtraData = Encoding.UTF8.GetString(licenceCodeInBytes, offset, stringLength);
                    offset += stringLength;
                }
            }

            ActivationData = null;
            // Key material is present only with a signature and without a vendor run-time code.
            // Its size is not stored in the stream: a 64-bit key from ValidationData means 8 bytes
            // are copied.
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasSignature) != 0 && (ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) == 0) {
                int validationKeySize = KeyUtilities.GetKeyBitLength(ValidationData);
                ActivationData = new byte[validationKeySize / 8];
                Buffer.BlockCopy(licenceCodeInBytes, offset, ActivationData, 0, validationKeySize / 8);
                offset += validationKeySize / 8;
            }

            LicensedAssemblyName = null;

            #region Parse AssemblyName

            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasAssemblyName) != 0) {
                LicensedAssemblyName = new AssemblyName();
                
                // The read-only stream covers just the remaining bytes. Its Position therefore
                // counts exactly the bytes this section consumes, starting from offset.
                MemoryStream memoryStream = new MemoryStream(licenceCodeInBytes, offset, licenceCodeInBytes.Length - offset, false);
                BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.UTF8);
                
                // When this section is present, its first byte is always the strategy mask. The
                // mask selects which assembly-name parts follow.
                ValidationStrategy = (ValidationStrategyType)binaryReader.ReadByte();

                if ((ValidationStrategy & ValidationStrategyType.HasName) != 0) {
                    // BinaryReader.ReadString reads a 7-bit-encoded length prefix and then that
                    // many UTF-8 bytes.
                    LicensedAssemblyName.Name = binaryReader.ReadString();
                }

                // Missing version parts stay at Int32.MaxValue. A negative part read from the
                // stream makes the Version constructor throw.
                int major = Int32.MaxValue;
                int minor = Int32.MaxValue;
                int build = Int32.MaxValue;
                int revision = Int32.MaxValue;

                if ((ValidationStrategy & ValidationStrategyType.HasMajorVersion) != 0) {
                    major = binaryReader.ReadInt32();
                }

                if ((ValidationStrategy & ValidationStrategyType.HasMinorVersion) != 0) {
                    minor = binaryReader.ReadInt32();
                }

                if ((ValidationStrategy & ValidationStrategyType.HasBuildVersion) != 0) {
                    build = binaryReader.ReadInt32();
                }

                if ((ValidationStrategy & ValidationStrategyType.HasRevisionVersion) != 0) {
                    revision = binaryReader.ReadInt32();
                }

                LicensedAssemblyName.Version = new Version(major, minor, build, revision);

                if ((ValidationStrategy & ValidationStrategyType.HasPublicKeyToken) != 0) {
                    // If the stream ends early, ReadBytes returns fewer than 8 bytes rather than
                    // failing. Those bytes are still passed to SetPublicKeyToken.
                    byte[] tokenBytes = binaryReader.ReadBytes(8);
                    if (tokenBytes != null) {
                        LicensedAssemblyName.SetPublicKeyToken(tokenBytes);
                    }
                }

                // This moves the outer cursor past everything the reader consumed, so the fields
                // after this section line up.
                offset += (int)memoryStream.Position;

                #endregion
            }

            LicenseToken = null;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasPublisherName) != 0) {
                Int32 stringLength = BitConverter.ToUInt16(licenceCodeInBytes, offset);
                offset += 2;

                if (stringLength > 0) {
                    LicenseToken = Encoding.UTF8.GetString(licenceCodeInBytes, offset, stringLength);
                    offset += stringLength;
                }
            }

            LicenseData = null;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasMode) != 0) {
                // Here the block length is a single byte, so the block holds at most 255 bytes.
                Int32 dataLength = licenceCodeInBytes[offset];
                offset += 1;

                LicenseData = new byte[dataLength];
                System.Array.Copy(licenceCodeInBytes, offset, LicenseData, 0, dataLength);
                offset += dataLength;

                // Features are parsed from this block only when no explicit feature word was read.
                // An explicit HasFeatures value takes priority.
                if ((ActiveFeatureFlags & LicenseFeatureFlags.HasFeatures) == 0) {
                    FeatureSet = ArrayUtilities.ParseFeatures(LicenseData);
                }
            }
            else if ((int)FeatureSet != 0) {
                // When there is no block but features are non-zero, the block becomes the feature
                // word's four bytes. For example, features 5 give {5,0,0,0} on a little-endian
                // machine.
                LicenseData = BitConverter.GetBytes((UInt32)(Int32)FeatureSet);
            }

            LeasePeriod = new TimeSpan();
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasTrialPeriod) != 0) {
                // The value is a count of 100-nanosecond ticks; 864000000000 equals one day. An
                // absent period is zero.
                Int64 valueInLeasePeriod = BitConverter.ToInt64(licenceCodeInBytes, offset);
                LeasePeriod = new TimeSpan(valueInLeasePeriod);
                offset += 8;
            }

            ProductName = null;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) != 0) {
                Int32 stringLength = BitConverter.ToUInt16(licenceCodeInBytes, offset);
                offset += 2;

                if (stringLength > 0) {
                    ProductName = Encoding.UTF8.GetString(licenceCodeInBytes, offset, stringLength);
                    offset += stringLength;
                }
            }

            FailureCount = 0;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasProductId) != 0) {
                // The value is read as a signed 32-bit integer and defaults to 0 when absent.
                FailureCount = BitConverter.ToInt32(licenceCodeInBytes, offset);
                offset += 4;
            }

            ValidationLevel = ValidationLevelType.None;
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasEdition) != 0) {
                ValidationLevel = (ValidationLevelType)licenceCodeInBytes[offset];
                offset += 1;
            }

            StorageKind = StorageKindType.None;
            // This byte is a second flag set, and its bits control the two trailing fields below.
            if ((ActiveFeatureFlags & LicenseFeatureFlags.HasExtendedFlags) != 0) {
                StorageKind = (StorageKindType)licenceCodeInBytes[offset];
                offset += 1;
            }

            // An absent heartbeat time defaults to DateTime.MaxValue, and a present one is decoded
            // as a Windows file time like the dates above.
            lastHeartBeat = DateTime.MaxValue;
            if ((StorageKind & StorageKindType.HasCreatedOn) != 0) {
                Int64 valueInLastHeartBeat = BitConverter.ToInt64(licenceCodeInBytes, offset);
                lastHeartBeat = DateTime.FromFileTime(valueInLastHeartBeat);
                offset += 8;
            }

            CachedData = null;
            if ((StorageKind & StorageKindType.HasHardwareId) != 0) {
                // As with the extra data, this length is a signed 16-bit value, so values above
                // 32767 make the allocation throw.
                Int32 cachedDataLength = BitConverter.ToInt16(licenceCodeInBytes, offset);
                offset += 2;

                CachedData = new byte[cachedDataLength];
                Buffer.BlockCopy(licenceCodeInBytes, offset, CachedData, 0, cachedDataLength);
                offset += cachedDataLength;
            }

            // This stores a reference to the caller's array, not a copy, so later changes to that
            // array show through here.
            activationKey = licenceCodeInBytes;
        }

        #region Public methods

        /// <summary>
        /// The getter runs CheckSignature before returning the vendor-supplied code. The setter
        /// refuses to run until a license is loaded.
        /// </summary>
        public string ExplicitRunTimeLicenseCode {
            get {
                CheckSignature();

                return ProductName;
            }
            set {
                if (!IsLoaded) {
                    throw new InvalidOperationException(StringTable.GetString(1560));
                }

                this.ProductName = value;

                // A non-empty code sets HasRunTimeCode. This makes GetRunTimeLicenseCode return
                // the value as-is instead of signing a new block.
                if (ProductName != null && ProductName.Length > 0) {
                    ActiveFeatureFlags |= LicenseFeatureFlags.HasRunTimeCode;
                }
                else {
                    // The mask lists every named bit except HasRunTimeCode. AND-ing with it clears
                    // that bit, and also any bit not named here.
                    ActiveFeatureFlags &= (LicenseFeatureFlags.HasFeatures |
                                      LicenseFeatureFlags.HasReservedA |
                                      LicenseFeatureFlags.RunTimeCodeComputed |
                                      LicenseFeatureFlags.HasSignature |
                                      LicenseFeatureFlags.HasIssueDate |
                                      LicenseFeatureFlags.HasExpiryDate |
                                      LicenseFeatureFlags.HasExtraData |
                                      LicenseFeatureFlags.HasCustomerName |
                                      LicenseFeatureFlags.HasMaxProjects |
                                      LicenseFeatureFlags.HasMaxUsers |
                                      LicenseFeatureFlags.HasMaxMachines |
                                      LicenseFeatureFlags.HasMaxDays |
                                      LicenseFeatureFlags.HasReservedI |
                                      LicenseFeatureFlags.HasMaxSeats |
                                      LicenseFeatureFlags.HasMaxBuilds |
                                      LicenseFeatureFlags.HasMaxRevisions |
                                      LicenseFeatureFlags.HasLicenseVersion |
                                      LicenseFeatureFlags.HasReservedB |
                                      LicenseFeatureFlags.HasReservedC |
                                      LicenseFeatureFlags.HasAssemblyName |
                                      LicenseFeatureFlags.HasReservedD |
                                      LicenseFeatureFlags.HasReservedE |
                                      LicenseFeatureFlags.HasPublisherName |
                                      LicenseFeatureFlags.HasMode |
                                      LicenseFeatureFlags.HasReservedF |
                                      LicenseFeatureFlags.HasReservedG |
                                      LicenseFeatureFlags.HasTrialPeriod |
                                      LicenseFeatureFlags.HasReservedH |
                                      LicenseFeatureFlags.HasProductId |
                                      LicenseFeatureFlags.HasEdition |
                                      LicenseFeatureFlags.HasExtendedFlags);
                }
            }
        }

        /// <summary>
        /// A failed signature check, missing key material or any exception in the signing path all
        /// yield an empty string, not a code.
        /// </summary>
        public string GetRunTimeLicenseCode() {
            CheckSignature();

            try {
                #region If the flags contain HasRunTimeCode, the run-time license code is provided by the app vendor

                if ((ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) != 0) {
                    return ProductName;
                }

                #endregion

                // The flags are saved before the masking below changes them. The finally block
                // restores them, so the instance's state stays the same after the call.
                LicenseFeatureFlags licenseFlagsOld = ActiveFeatureFlags;
                try {
                    // Without key material nothing can be signed. Control then skips to the
                    // empty-string return.
                    if (this.ActivationData != null) {
                        // This mask omits HasSignature and HasReservedA, so the derived block is
                        // built without those bits and without any unnamed bits.
                        ActiveFeatureFlags &= (
                            LicenseFeatureFlags.HasFeatures |
                            LicenseFeatureFlags.RunTimeCodeComputed |
                            LicenseFeatureFlags.HasIssueDate |
                            LicenseFeatureFlags.HasExpiryDate |
                            LicenseFeatureFlags.HasExtraData |
                            LicenseFeatureFlags.HasCustomerName |
                            LicenseFeatureFlags.HasMaxProjects |
                            LicenseFeatureFlags.HasMaxUsers |
                            LicenseFeatureFlags.HasMaxMachines |
                            LicenseFeatureFlags.HasMaxDays |
                            LicenseFeatureFlags.HasReservedI |
                            LicenseFeatureFlags.HasMaxSeats |
                            LicenseFeatureFlags.HasMaxBuilds |
                            LicenseFeatureFlags.HasMaxRevisions |
                            LicenseFeatureFlags.HasLicenseVersion |
                            LicenseFeatureFlags.HasReservedB |
                            LicenseFeatureFlags.HasReservedC |
                            LicenseFeatureFlags.HasAssemblyName |
                            LicenseFeatureFlags.HasReservedD |
                            LicenseFeatureFlags.HasReservedE |
                            LicenseFeatureFlags.HasPublisherName |
                            LicenseFeatureFlags.HasMode |
                            LicenseFeatureFlags.HasReservedF |
                            LicenseFeatureFlags.HasReservedG |
                            LicenseFeatureFlags.HasTrialPeriod |
                            LicenseFeatureFlags.HasRunTimeCode |
                            LicenseFeatureFlags.HasReservedH |
                            LicenseFeatureFlags.HasProductId |
                            LicenseFeatureFlags.HasEdition |
                            LicenseFeatureFlags.HasExtendedFlags);

                        // RunTimeCodeComputed is always set in the derived block, whether or not
                        // it was set on the loaded license.
                        ActiveFeatureFlags |= LicenseFeatureFlags.RunTimeCodeComputed;

                        // The block is built from the current properties while the masked flags
                        // are in force.
                        byte[] licenseCodePart = BuildLicenseBlock();

                        #region set the flags for the representation of the response of the license code

                        byte[] licenseFlagsBytes = BitConverter.GetBytes((Int32)ActiveFeatureFlags);

                        // The masked flag word is written over the block's first four bytes. This
                        // is the same position LoadLicense reads the flag word from.
                        licenseFlagsBytes.CopyTo(licenseCodePart, 0);

                        #endregion

                        // A 64-bit validation key selects the long-key signer, and any other size
                        // uses the short-key signer. Both are given the key material read by
                        // LoadLicense.
                        if (KeyUtilities.GetKeyBitLength(ValidationData) == 64) {
                            return KeyUtilities.SignWithLongKey(licenseCodePart, ActivationData);
                        }
                        else {
                            return KeyUtilities.SignWithShortKey(licenseCodePart, ActivationData);
                        }
                    }
                }
                finally {
                    // This restore runs even when building or signing throws, before the outer
                    // catch swallows the exception.
                    ActiveFeatureFlags = licenseFlagsOld;
                }
            }
            catch {
            }
            
            // This is reached when there is no key material, or when any exception was swallowed
            // by the empty catch above.
            return string.Empty;
        }
        #endregion
    }
}
