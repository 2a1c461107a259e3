/*
 * Serializes a CryptoLicense's state into a single byte array, the license block.
 * BuildLicenseBlock first walks the ActiveFeatureFlags bits to total the size of every optional
 * section, adjusting some bits on the way, then allocates the array and writes a 4-byte flag
 * header followed by each present section in a fixed order. When a signature is requested, it
 * calls itself with the signature bit cleared to get an unsigned block, signs that block with
 * KeyUtilities.ComputeSignature and ValidationData, and keeps the result in ActivationData. It
 * reads and rewrites instance state (ActiveFeatureFlags, ActivationData, ValidationStrategy), so
 * each call can change the object.
 */
using System;
using System.IO;
using System.Text;
using Support;


namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Runs two passes over the same flags: the first sums the byte count of each section and
        /// prebuilds the variable-length ones, the second copies values into an array of exactly
        /// that size. The two passes visit sections in different orders but must agree on which
        /// sections are present and how large each one is. When they agree, the write offset ends
        /// equal to the total length.
        /// </summary>
        internal byte[] BuildLicenseBlock()
        {
            // Prebuilt in the sizing pass and copied in the writing pass; it stays null when
            // HasCustomerName is clear, and the writing pass then never touches it.
            byte[] customerNameData = null;

            // The 4 bytes reserved here hold the uint flag header that opens every block.
            int length = 4;

            // The feature set takes 4 bytes and is written as an int right after the header.
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasFeatures) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasFeatures;
                length = length + 4;
            }

            // A signature section is sized only when HasSignature is set and HasRunTimeCode is
            // clear.
            if (((this.ActiveFeatureFlags & LicenseFeatureFlags.HasSignature) != 0) && (this.ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) == 0)
            {
                // Kept so the caller's flags can be restored after the inner unsigned build
                // changes them.
                LicenseFeatureFlags savedFlags = this.ActiveFeatureFlags;

                // Together with the next mask, this keeps only the flags named in both lists, so
                // HasReservedA and HasSignature end up cleared while the other listed bits stay as
                // they were.
                this.ActiveFeatureFlags = this.ActiveFeatureFlags & (LicenseFeatureFlags.HasFeatures
                    | LicenseFeatureFlags.RunTimeCodeComputed
                    | LicenseFeatureFlags.HasSignature
                    | LicenseFeatureFlags.HasIssueDate
                    | LicenseFeatureFlags.HasExpiryDate
                    | LicenseFeatureFlags.HasExtraData
                    | LicenseFeatureFlags.HasCustomerName
                    | LicenseFeatureFlags.HasMaxProjects
                    | LicenseFeatureFlags.HasMaxUsers
                    | LicenseFeatureFlags.HasMaxMachines
                    | LicenseFeatureFlags.HasMaxDays
                    | LicenseFeatureFlags.HasReservedI
                    | LicenseFeatureFlags.HasMaxSeats
                    | LicenseFeatureFlags.HasMaxBuilds
                    | LicenseFeatureFlags.HasMaxRevisions
                    | LicenseFeatureFlags.HasLicenseVersion
                    | LicenseFeatureFlags.HasReservedB
                    | LicenseFeatureFlags.HasReservedC
                    | LicenseFeatureFlags.HasAssemblyName
                    | LicenseFeatureFlags.HasReservedD
                    | LicenseFeatureFlags.HasReservedE
                    | LicenseFeatureFlags.HasPublisherName
                    | LicenseFeatureFlags.HasMode
                    | LicenseFeatureFlags.HasReservedF
                    | LicenseFeatureFlags.HasReservedG
                    | LicenseFeatureFlags.HasTrialPeriod
                    | LicenseFeatureFlags.HasRunTimeCode
                    | LicenseFeatureFlags.HasReservedH
                    | LicenseFeatureFlags.HasProductId
                    | LicenseFeatureFlags.HasEdition
                    | LicenseFeatureFlags.HasExtendedFlags);
                this.ActiveFeatureFlags = this.ActiveFeatureFlags & (LicenseFeatureFlags.HasFeatures
                    | LicenseFeatureFlags.HasReservedA
                    | LicenseFeatureFlags.RunTimeCodeComputed
                    | LicenseFeatureFlags.HasIssueDate
                    | LicenseFeatureFlags.HasExpiryDate
                    | LicenseFeatureFlags.HasExtraData
                    | LicenseFeatureFlags.HasCustomerName
                    | LicenseFeatureFlags.HasMaxProjects
                    | LicenseFeatureFlags.HasMaxUsers
                    | LicenseFeatureFlags.HasMaxMachines
                    | LicenseFeatureFlags.HasMaxDays
                    | LicenseFeatureFlags.HasReservedI
                    | LicenseFeatureFlags.HasMaxSeats
                    | LicenseFeatureFlags.HasMaxBuilds
                    | LicenseFeatureFlags.HasMaxRevisions
                    | LicenseFeatureFlags.HasLicenseVersion
                    | LicenseFeatureFlags.HasReservedB
                    | LicenseFeatureFlags.HasReservedC
                    | LicenseFeatureFlags.HasAssemblyName
                    | LicenseFeatureFlags.HasReservedD
                    | LicenseFeatureFlags.HasReservedE
                    | LicenseFeatureFlags.HasPublisherName
                    | LicenseFeatureFlags.HasMode
                    | LicenseFeatureFlags.HasReservedF
                    | LicenseFeatureFlags.HasReservedG
                    | LicenseFeatureFlags.HasTrialPeriod
                    | LicenseFeatureFlags.HasRunTimeCode
                    | LicenseFeatureFlags.HasReservedH
                    | LicenseFeatureFlags.HasProductId
                    | LicenseFeatureFlags.HasEdition
                    | LicenseFeatureFlags.HasExtendedFlags);
                // The inner unsigned build therefore carries RunTimeCodeComputed in its header,
                // and that header is the one the signature covers, not the final header.
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.RunTimeCodeComputed;

                // A signature already held in ActivationData is reused as is; only a null one
                // triggers signing.
                if (this.ActivationData == null)
                {
                    // The recursive call terminates because HasSignature is now clear, so the
                    // inner call skips this branch and returns a block with no signature section.
                    byte[] unsignedBlock = BuildLicenseBlock();
                    this.ActivationData = KeyUtilities.ComputeSignature(this.ValidationData, unsignedBlock);
                }

                // Restores the original flags with HasSignature forced on. This discards whatever
                // the inner call changed in ActiveFeatureFlags, including RunTimeCodeComputed
                // unless it was already set.
                this.ActiveFeatureFlags = savedFlags | LicenseFeatureFlags.HasSignature;
                // The signature bytes are stored raw, with no length prefix.
                length = length + this.ActivationData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasIssueDate) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasIssueDate;
                length = length + 8;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasExpiryDate) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasExpiryDate;
                length = length + 8;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasExtraData) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasExtraData;
                // Extra data is a 2-byte length prefix followed by the LicenseData2 bytes.
                length = length + this.LicenseData2.Length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasCustomerName) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasCustomerName;
                // The customer name is taken from ExtraData as UTF-8 behind a 2-byte ushort
                // length. For example, "Ann" encodes to 3 bytes, giving a prefix of 03 00 on
                // little-endian hardware and 5 bytes in all. A name longer than 65535 bytes would
                // wrap the prefix.
                byte[] customerNameBytes = Encoding.UTF8.GetBytes(this.ExtraData);
                byte[] customerNameLength = BitConverter.GetBytes((ushort)customerNameBytes.Length);

                customerNameData = new byte[customerNameBytes.Length + 2];
                customerNameLength.CopyTo(customerNameData, 0);
                customerNameBytes.CopyTo(customerNameData, 2);

                length = length + customerNameData.Length;
            }

            // Each of the counters below takes 2 bytes, except MaxSeats, which takes 1.
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxProjects) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxProjects;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxMachines) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxMachines;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxUsers) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxUsers;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxDays) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxDays;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxSeats) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxSeats;
                length = length + 1;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxBuilds) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxBuilds;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxRevisions) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMaxRevisions;
                length = length + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasLicenseVersion) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasLicenseVersion;
                length = length + 2;
            }

            // Holds the serialized assembly-name section; it is filled only when HasAssemblyName
            // is set.
            byte[] signatureValue = null;
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasAssemblyName) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasAssemblyName;
                // ValidationStrategy is rebuilt from nothing on every call, with one bit for each
                // assembly-name component that is actually present.
                this.ValidationStrategy = ValidationStrategyType.None;
                if ((this.LicensedAssemblyName != null))
                {
                    if (!ArrayUtilities.IsNullOrEmpty(this.LicensedAssemblyName.Name))
                        this.ValidationStrategy |= ValidationStrategyType.HasName;
                    // Version components that are unset read as -1, so the range test keeps them
                    // out of the strategy. For example, version 1.2 yields the major and minor
                    // bits but not the build and revision bits.
                    if (this.LicensedAssemblyName.Version.Major < Int32.MaxValue && this.LicensedAssemblyName.Version.Major >= 0)
                        this.ValidationStrategy |= ValidationStrategyType.HasMajorVersion;
                    if (this.LicensedAssemblyName.Version.Minor < Int32.MaxValue && this.LicensedAssemblyName.Version.Minor >= 0)
                        this.ValidationStrategy |= ValidationStrategyType.HasMinorVersion;
                    if (this.LicensedAssemblyName.Version.Build < Int32.MaxValue && this.LicensedAssemblyName.Version.Build >= 0)
                        this.ValidationStrategy |= ValidationStrategyType.HasBuildVersion;
                    if (this.LicensedAssemblyName.Version.Revision < Int32.MaxValue && this.LicensedAssemblyName.Version.Revision >= 0)
                        this.ValidationStrategy |= ValidationStrategyType.HasRevisionVersion;

                    // The token is included only when it is non-null and non-empty.
                    if (!ArrayUtilities.IsNullOrEmpty(this.LicensedAssemblyName.GetPublicKeyToken()))
                        this.ValidationStrategy |= ValidationStrategyType.HasPublicKeyToken;
                }

                // The assembly-name section is written through its own stream because its length
                // is known only after the writer finishes.
                MemoryStream m = new MemoryStream();
                BinaryWriter b = new BinaryWriter(m, Encoding.UTF8);

                // The strategy byte comes first, so a reader learns which of the following fields
                // are present.
                b.Write((byte)this.ValidationStrategy);
                if ((this.ValidationStrategy & ValidationStrategyType.HasName) != 0)
                    b.Write(this.LicensedAssemblyName.Name);
                if ((this.ValidationStrategy & ValidationStrategyType.HasMajorVersion) != 0)
                    b.Write(this.LicensedAssemblyName.Version.Major);
                if ((this.ValidationStrategy & ValidationStrategyType.HasMinorVersion) != 0)
                    b.Write(this.LicensedAssemblyName.Version.Minor);
                if ((this.ValidationStrategy & ValidationStrategyType.HasBuildVersion) != 0)
                    b.Write(this.LicensedAssemblyName.Version.Build);
                if ((this.ValidationStrategy & ValidationStrategyType.HasRevisionVersion) != 0)
                    b.Write(this.LicensedAssemblyName.Version.Revision);
                if ((this.ValidationStrategy & ValidationStrategyType.HasPublicKeyToken) != 0)
                {
                    byte[] publicKeyToken = this.LicensedAssemblyName.GetPublicKeyToken();
                    // Writing the byte array adds the token bytes alone, with no length of their
                    // own.
                    if (publicKeyToken == null)
                        publicKeyToken = new byte[0];

                    b.Write(publicKeyToken);
                }

                // The stream is copied out before the writer is closed, and its size is added to
                // the total.
                signatureValue = m.ToArray();
                length = length + signatureValue.Length;
                b.Close();
            }

            byte[] publisherNameData = null;
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasPublisherName) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasPublisherName;
                // The publisher name comes from LicenseToken and uses the same layout as the
                // customer name: a 2-byte ushort length, then UTF-8 bytes.
                byte[] publisherNameBytes = Encoding.UTF8.GetBytes(this.LicenseToken);
                byte[] publisherNameLength = BitConverter.GetBytes((ushort)publisherNameBytes.Length);

                publisherNameData = new byte[publisherNameBytes.Length + 2];
                publisherNameLength.CopyTo(publisherNameData, 0);
                publisherNameBytes.CopyTo(publisherNameData, 2);

                length = length + publisherNameData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMode) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasMode;
                // The mode section uses a 1-byte length, so LicenseData above 255 bytes wraps the
                // prefix. For example, 300 bytes would be written with a prefix of 44 while all
                // 300 bytes are still copied.
                length = length + this.LicenseData.Length + 1;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasTrialPeriod) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasTrialPeriod;
                // The trial period is stored as the 8-byte tick count of LeasePeriod.
                length = length + 8;
            }

            byte[] productNameData = null;
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasRunTimeCode;
                // The ProductName string uses the 2-byte length plus UTF-8 layout.
                byte[] productNameBytes = Encoding.UTF8.GetBytes(this.ProductName);
                byte[] productNameLength = BitConverter.GetBytes((ushort)productNameBytes.Length);

                productNameData = new byte[productNameBytes.Length + 2];
                productNameLength.CopyTo(productNameData, 0);
                productNameBytes.CopyTo(productNameData, 2);

                length = length + productNameData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasProductId) != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasProductId;
                // The product id takes 4 bytes and is filled from FailureCount.
                length = length + 4;
            }

            // HasEdition follows ValidationLevel rather than the incoming flags: it is set when
            // the level is nonzero and cleared otherwise, because the mask below omits it. The
            // level is stored in a single byte.
            if (this.ValidationLevel != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasEdition;
                length = length + 1;
            }
            else
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags & (LicenseFeatureFlags.HasFeatures | LicenseFeatureFlags.HasReservedA | LicenseFeatureFlags.RunTimeCodeComputed | LicenseFeatureFlags.HasSignature | LicenseFeatureFlags.HasIssueDate | LicenseFeatureFlags.HasExpiryDate | LicenseFeatureFlags.HasExtraData | LicenseFeatureFlags.HasCustomerName | LicenseFeatureFlags.HasMaxProjects | LicenseFeatureFlags.HasMaxUsers | LicenseFeatureFlags.HasMaxMachines | LicenseFeatureFlags.HasMaxDays | LicenseFeatureFlags.HasReservedI | LicenseFeatureFlags.HasMaxSeats | LicenseFeatureFlags.HasMaxBuilds | LicenseFeatureFlags.HasMaxRevisions | LicenseFeatureFlags.HasLicenseVersion | LicenseFeatureFlags.HasReservedB | LicenseFeatureFlags.HasReservedC | LicenseFeatureFlags.HasAssemblyName | LicenseFeatureFlags.HasReservedD | LicenseFeatureFlags.HasReservedE | LicenseFeatureFlags.HasPublisherName | LicenseFeatureFlags.HasMode | LicenseFeatureFlags.HasReservedF | LicenseFeatureFlags.HasReservedG | LicenseFeatureFlags.HasTrialPeriod | LicenseFeatureFlags.HasRunTimeCode | LicenseFeatureFlags.HasReservedH | LicenseFeatureFlags.HasProductId | LicenseFeatureFlags.HasExtendedFlags);
            }

            // HasExtendedFlags likewise follows StorageKind; the mask in the else branch is the
            // only one that omits it. StorageKind is stored in one byte.
            if (this.StorageKind != 0)
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags | LicenseFeatureFlags.HasExtendedFlags;
                length = length + 1;
            }
            else
            {
                this.ActiveFeatureFlags = this.ActiveFeatureFlags & (LicenseFeatureFlags.HasFeatures | LicenseFeatureFlags.HasReservedA | LicenseFeatureFlags.RunTimeCodeComputed | LicenseFeatureFlags.HasSignature | LicenseFeatureFlags.HasIssueDate | LicenseFeatureFlags.HasExpiryDate | LicenseFeatureFlags.HasExtraData | LicenseFeatureFlags.HasCustomerName | LicenseFeatureFlags.HasMaxProjects | LicenseFeatureFlags.HasMaxUsers | LicenseFeatureFlags.HasMaxMachines | LicenseFeatureFlags.HasMaxDays | LicenseFeatureFlags.HasReservedI | LicenseFeatureFlags.HasMaxSeats | LicenseFeatureFlags.HasMaxBuilds | LicenseFeatureFlags.HasMaxRevisions | LicenseFeatureFlags.HasLicenseVersion | LicenseFeatureFlags.HasReservedB | LicenseFeatureFlags.HasReservedC | LicenseFeatureFlags.HasAssemblyName | LicenseFeatureFlags.HasReservedD | LicenseFeatureFlags.HasReservedE | LicenseFeatureFlags.HasPublisherName | LicenseFeatureFlags.HasMode | LicenseFeatureFlags.HasReservedF | LicenseFeatureFlags.HasReservedG | LicenseFeatureFlags.HasTrialPeriod | LicenseFeatureFlags.HasRunTimeCode | LicenseFeatureFlags.HasReservedH | LicenseFeatureFlags.HasProductId | LicenseFeatureFlags.HasEdition);
            }

            // Sections that depend on StorageKind are keyed by its own bits, not by
            // ActiveFeatureFlags, and they come last in the block.
            if ((this.StorageKind & StorageKindType.HasCreatedOn) != 0)
            {
                length = length + 8;
            }

            if ((this.StorageKind & StorageKindType.HasHardwareId) != 0)
            {
                // The hardware-id section is a 2-byte length followed by the CachedData bytes.
                length = length + this.CachedData.Length + 2;
            }

            // The output array has exactly the summed size, and j tracks the next free offset as
            // each section is copied in.
            byte[] m1 = new byte[length];
            int j = 0;
            // The header is written only after every flag adjustment above, so it shows which
            // sections actually follow. BitConverter byte order follows the machine's endianness.
            byte[] x = BitConverter.GetBytes((uint)this.ActiveFeatureFlags);
            x.CopyTo(m1, j);
            j = j + 4;

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasFeatures) != 0)
            {
                x = BitConverter.GetBytes((int)this.FeatureSet);
                x.CopyTo(m1, j);
                j = j + 4;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasIssueDate) != 0)
            {
                // Dates are stored as 8-byte Windows file times, which converts them from local
                // time to UTC. DateTime.ToFileTime throws for dates before 1601.
                x = BitConverter.GetBytes(this.GeneratedTime.ToFileTime());
                x.CopyTo(m1, j);
                j = j + 8;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasExpiryDate) != 0)
            {
                x = BitConverter.GetBytes(this.ExpirationDate.ToFileTime());
                x.CopyTo(m1, j);
                j = j + 8;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasExtraData) != 0)
            {
                // Here the prefix is written as a short; for lengths up to 32767 its two bytes
                // match the ushort used for the name sections.
                x = BitConverter.GetBytes((short)this.LicenseData2.Length);
                x.CopyTo(m1, j);
                j = j + 2;
                this.LicenseData2.CopyTo(m1, j);
                j = j + this.LicenseData2.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxProjects) != 0)
            {
                // From here through HasLicenseVersion, each counter fills the 2 bytes reserved for
                // it in the sizing pass, so the value has to serialize to exactly 2 bytes. The
                // write order differs from the sizing order, with MaxUsers before MaxMachines.
                x = BitConverter.GetBytes(this.ProductLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxUsers) != 0)
            {
                x = BitConverter.GetBytes(this.BuildLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxMachines) != 0)
            {
                x = BitConverter.GetBytes(this.ServerLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxDays) != 0)
            {
                x = BitConverter.GetBytes(this.ClientLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxSeats) != 0)
            {
                // MaxSeats is cut to one byte, so only InstancesLimit values from 0 to 255 survive
                // unchanged.
                m1[j] = (byte)this.InstancesLimit;
                j = j + 1;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxBuilds) != 0)
            {
                x = BitConverter.GetBytes(this.RuntimeLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMaxRevisions) != 0)
            {
                x = BitConverter.GetBytes(this.SessionLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasLicenseVersion) != 0)
            {
                x = BitConverter.GetBytes(this.UsersLimit);
                x.CopyTo(m1, j);
                j = j + 2;
            }

            // The customer name is written after the counters, even though the sizing pass counted
            // it before them.
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasCustomerName) != 0)
            {
                customerNameData.CopyTo(m1, j);
                j = j + customerNameData.Length;
            }

            // The signature is copied only when it exists and is non-empty. In the inner unsigned
            // build HasSignature is clear, so nothing is written here.
            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasSignature) != 0 && this.ActivationData != null && this.ActivationData.Length > 0)
            {
                this.ActivationData.CopyTo(m1, j);
                j = j + this.ActivationData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasAssemblyName) != 0)
            {
                // The prebuilt assembly-name section is copied as is; its first byte is the
                // strategy mask.
                signatureValue.CopyTo(m1, j);
                j = j + signatureValue.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasPublisherName) != 0)
            {
                publisherNameData.CopyTo(m1, j);
                j = j + publisherNameData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasMode) != 0)
            {
                // The single length byte comes first, then the LicenseData bytes.
                m1[j] = (byte)this.LicenseData.Length;
                j = j + 1;
                this.LicenseData.CopyTo(m1, j);
                j = j + this.LicenseData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasTrialPeriod) != 0)
            {
                // LeasePeriod.Ticks counts 100-nanosecond intervals, written as a long.
                x = BitConverter.GetBytes(this.LeasePeriod.Ticks);
                x.CopyTo(m1, j);
                j = j + 8;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasRunTimeCode) != 0)
            {
                productNameData.CopyTo(m1, j);
                j = j + productNameData.Length;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasProductId) != 0)
            {
                // FailureCount fills the 4 bytes reserved for the product id.
                x = BitConverter.GetBytes(this.FailureCount);
                x.CopyTo(m1, j);
                j = j + 4;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasEdition) != 0)
            {
                // The edition byte appears only when ValidationLevel was nonzero, which matches
                // the flag set earlier.
                m1[j] = (byte)this.ValidationLevel;
                j = j + 1;
            }

            if ((this.ActiveFeatureFlags & LicenseFeatureFlags.HasExtendedFlags) != 0)
            {
                // This byte stores StorageKind and tells a reader which of the two trailing
                // sections follow.
                m1[j] = (byte)this.StorageKind;
                j = j + 1;
            }

            if ((this.StorageKind & StorageKindType.HasCreatedOn) != 0)
            {
                // The lastHeartBeat value is written as an 8-byte file time, like the other dates.
                x = BitConverter.GetBytes(this.lastHeartBeat.ToFileTime());
                x.CopyTo(m1, j);
                j = j + 8;
            }

            if ((this.StorageKind & StorageKindType.HasHardwareId) != 0)
            {
                // The 2-byte length comes before the CachedData bytes, so the block ends with the
                // hardware id when it is present.
                x = BitConverter.GetBytes((short)this.CachedData.Length);
                x.CopyTo(m1, j);
                j = j + 2;
                this.CachedData.CopyTo(m1, j);
                j = j + this.CachedData.Length;
            }

            // The returned array is a new copy, but ActivationData, ValidationStrategy and
            // ActiveFeatureFlags keep the values set during this call.
            return m1;
        }
    }
}
