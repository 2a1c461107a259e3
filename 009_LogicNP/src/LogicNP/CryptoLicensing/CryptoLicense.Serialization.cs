/*
 * Serializes the license's fields into one flat byte array. BuildLicenseData makes two passes. The
 * first walks the EvaluationFlags bits, adjusts some of them, builds the variable-length sections
 * and adds up their sizes. The second allocates an array of exactly that total and writes a 4-byte
 * flag header, then each present field. The flags therefore describe the layout, so a reader must
 * test the same bits and read in the same order as the write pass. When protected data is
 * requested, the method calls itself with fewer flags to produce an inner payload, protects it
 * with DataProtector and Entropy, and embeds the result.
 */
using System;
using System.IO;
using System.Text;
using App.Resources;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Changes EvaluationFlags as a side effect. The NotificationCode and RemoteSessionFlags
        /// bits end up matching whether GatewayCode and remoteSessionFlags are nonzero, and
        /// ProtectedData is added back after the inner call. It also stores protectedData, so later
        /// calls reuse that blob instead of protecting again.
        /// </summary>
        internal byte[] BuildLicenseData()
        {
            // Built in the sizing pass and copied in the write pass, so the same flag test must
            // guard both places.
            byte[] userDataSection = null;

            // Running byte total, starting at 4 for the uint flag header that is written first.
            // Example: MagicNumber, CreationDate, ExpirationDate and UserData "abc" give 4 + 4 + 8
            // + 8 + (2 + 3) = 29.
            int offset = 4;

            if ((EvaluationFlags & EvaluationFlags.MagicNumber) != 0)
            {
                EvaluationFlags |= EvaluationFlags.MagicNumber;
                offset += 4;
            }

            // Protected data is only embedded when ExtendedInfo is off. The current flags are
            // saved so the inner call can run with fewer bits and the change can be undone
            // afterwards.
            if ((EvaluationFlags & EvaluationFlags.ProtectedData) != 0 && (EvaluationFlags & EvaluationFlags.ExtendedInfo) == 0)
            {
                var savedFlags = EvaluationFlags;

                // Together with the next mask, this clears Reserved1 and ProtectedData and keeps
                // every other listed bit. Clearing ProtectedData is what keeps the inner call
                // below from entering this branch again.
                EvaluationFlags &= EvaluationFlags.MagicNumber | EvaluationFlags.ProtectionInput | EvaluationFlags.ProtectedData |
                EvaluationFlags.CreationDate | EvaluationFlags.ExpirationDate | EvaluationFlags.MachineCode | EvaluationFlags.UserData |
                EvaluationFlags.KeyAlgorithm | EvaluationFlags.SignAlgorithm | EvaluationFlags.TrialPeriod | EvaluationFlags.DeviceLimit |
                EvaluationFlags.Reserved2 | EvaluationFlags.UserCount | EvaluationFlags.FreeUpgradePeriod | EvaluationFlags.AuxValue1 |
                EvaluationFlags.AuxValue2 | EvaluationFlags.Reserved3 | EvaluationFlags.Reserved4 | EvaluationFlags.AssemblyInfo |
                EvaluationFlags.Reserved5 | EvaluationFlags.Reserved6 | EvaluationFlags.AllowedDomains | EvaluationFlags.CustomData |
                EvaluationFlags.Reserved7 | EvaluationFlags.LocalClockSkewed | EvaluationFlags.ActivationTime | EvaluationFlags.ExtendedInfo |
                EvaluationFlags.Reserved8 | EvaluationFlags.FloatingHeartBeatInterval | EvaluationFlags.NotificationCode | EvaluationFlags.RemoteSessionFlags;

                EvaluationFlags &= EvaluationFlags.MagicNumber | EvaluationFlags.Reserved1 | EvaluationFlags.ProtectionInput |
                EvaluationFlags.CreationDate | EvaluationFlags.ExpirationDate | EvaluationFlags.MachineCode | EvaluationFlags.UserData |
                EvaluationFlags.KeyAlgorithm | EvaluationFlags.SignAlgorithm | EvaluationFlags.TrialPeriod | EvaluationFlags.DeviceLimit |
                EvaluationFlags.Reserved2 | EvaluationFlags.UserCount | EvaluationFlags.FreeUpgradePeriod | EvaluationFlags.AuxValue1 |
                EvaluationFlags.AuxValue2 | EvaluationFlags.Reserved3 | EvaluationFlags.Reserved4 | EvaluationFlags.AssemblyInfo |
                EvaluationFlags.Reserved5 | EvaluationFlags.Reserved6 | EvaluationFlags.AllowedDomains | EvaluationFlags.CustomData |
                EvaluationFlags.Reserved7 | EvaluationFlags.LocalClockSkewed | EvaluationFlags.ActivationTime | EvaluationFlags.ExtendedInfo |
                EvaluationFlags.Reserved8 | EvaluationFlags.FloatingHeartBeatInterval | EvaluationFlags.NotificationCode | EvaluationFlags.RemoteSessionFlags;

                // Marks the inner payload as protection input, so its header differs from the
                // outer serialization.
                EvaluationFlags |= EvaluationFlags.ProtectionInput;

                // Protection runs only once; a protectedData blob left by an earlier call is
                // reused as it is.
                if (protectedData == null)
                {
                    // The inner call serializes the current fields under the reduced flags. It
                    // also rewrites the NotificationCode and RemoteSessionFlags bits, which the
                    // restore below overwrites.
                    var unprotectedData = BuildLicenseData();
                    protectedData = DataProtector.Protect(Entropy, unprotectedData);
                }

                // Restores the caller's flags and forces ProtectedData on, so the write pass
                // embeds the blob. The blob is counted at its full length and carries no length
                // prefix of its own.
                EvaluationFlags = savedFlags | EvaluationFlags.ProtectedData;
                offset += protectedData.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.CreationDate) != 0)
            {
                EvaluationFlags |= EvaluationFlags.CreationDate;
                offset += 8;
            }

            if ((EvaluationFlags & EvaluationFlags.ExpirationDate) != 0)
            {
                EvaluationFlags |= EvaluationFlags.ExpirationDate;
                offset += 8;
            }

            if ((EvaluationFlags & EvaluationFlags.MachineCode) != 0)
            {
                EvaluationFlags |= EvaluationFlags.MachineCode;
                // Machine code is stored as a 16-bit length followed by its raw bytes, both
                // counted here.
                offset += machineCode.Length + sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.UserData) != 0)
            {
                EvaluationFlags |= EvaluationFlags.UserData;
                // The section is a 2-byte length followed by the UTF-8 bytes. Example: "héllo"
                // encodes to 6 bytes, so the section is 8 bytes long.
                var userDataBytes = Encoding.UTF8.GetBytes(UserData);
                var userDataLength = BitConverter.GetBytes((ushort)userDataBytes.Length);
                userDataSection = new byte[userDataBytes.Length + sizeof(ushort)];
                userDataLength.CopyTo(userDataSection, 0);
                userDataBytes.CopyTo(userDataSection, sizeof(ushort));
                offset += userDataSection.Length;
            }

            // Key algorithm, sign algorithm, trial period, device limit, free upgrade period and
            // both aux values each take 2 bytes. The user count takes 1.
            if ((EvaluationFlags & EvaluationFlags.KeyAlgorithm) != 0)
            {
                EvaluationFlags |= EvaluationFlags.KeyAlgorithm;
                offset += 2;
            }

            if ((EvaluationFlags & EvaluationFlags.TrialPeriod) != 0)
            {
                EvaluationFlags |= EvaluationFlags.TrialPeriod;
                offset += 2;
            }

            if ((EvaluationFlags & EvaluationFlags.SignAlgorithm) != 0)
            {
                EvaluationFlags |= EvaluationFlags.SignAlgorithm;
                offset += 2;
            }

            if ((EvaluationFlags & EvaluationFlags.DeviceLimit) != 0)
            {
                EvaluationFlags |= EvaluationFlags.DeviceLimit;
                offset += 2;
            }

            if ((EvaluationFlags & EvaluationFlags.UserCount) != 0)
            {
                EvaluationFlags |= EvaluationFlags.UserCount;
                // The write pass stores only the low byte of userCount, so only values 0 to 255
                // read back unchanged.
                offset ++;
            }
            if ((EvaluationFlags & EvaluationFlags.FreeUpgradePeriod) != 0)
            {
                EvaluationFlags |= EvaluationFlags.FreeUpgradePeriod;
                offset += 2;
            }
            if ((EvaluationFlags & EvaluationFlags.AuxValue1) != 0)
            {
                EvaluationFlags |= EvaluationFlags.AuxValue1;
                offset += 2;
            }

            if ((EvaluationFlags & EvaluationFlags.AuxValue2) != 0)
            {
                EvaluationFlags |= EvaluationFlags.AuxValue2;
                offset += 2;
            }

            byte[] assemblySection = null;
            if ((EvaluationFlags & EvaluationFlags.AssemblyInfo) != 0)
            {
                EvaluationFlags |= EvaluationFlags.AssemblyInfo;
                // A leading flag byte records which identity parts follow, so parts that are
                // absent take no bytes.
                var assemblyFlags = AssemblyFlags.None;

                if (assemblyName != null)
                {
                    if (!EncodingHelper.IsNullOrEmpty(assemblyName.Name))
                    {
                        assemblyFlags |= AssemblyFlags.Name;
                    }
                    // The range test drops version parts reported as -1, which System.Version uses
                    // for an undefined Build or Revision.
                    if (assemblyName.Version.Major < int.MaxValue && assemblyName.Version.Major >= 0)
                    {
                        assemblyFlags |= AssemblyFlags.Major;
                    }
                    if (assemblyName.Version.Minor < int.MaxValue && assemblyName.Version.Minor >= 0)
                    {
                        assemblyFlags |= AssemblyFlags.Minor;
                    }
                    // Example: version 1.2 has Build and Revision of -1, so only the Major and
                    // Minor bits are set and 8 bytes of version follow the flag byte.
                    if (assemblyName.Version.Build < int.MaxValue && assemblyName.Version.Build >= 0)
                    {
                        assemblyFlags |= AssemblyFlags.Build;
                    }
                    if (assemblyName.Version.Revision < int.MaxValue && assemblyName.Version.Revision >= 0)
                    {
                        assemblyFlags |= AssemblyFlags.Revision;
                    }
                    // The token bit is set only when the token is non-empty.
                    if (!EncodingHelper.IsNullOrEmpty(assemblyName.GetPublicKeyToken()))
                    {
                        assemblyFlags |= AssemblyFlags.PublicKeyToken;
                    }
                }

                var stream = new MemoryStream();
                // BinaryWriter writes the name as a 7-bit-encoded length prefix plus its UTF-8
                // bytes. Each version part is written as a 4-byte int, and the token as raw bytes
                // with no length.
                var writer = new BinaryWriter(stream, Encoding.UTF8);
                writer.Write((byte)assemblyFlags);

                if ((assemblyFlags & AssemblyFlags.Name) != 0)
                {
                    writer.Write(assemblyName.Name);
                }
                if ((assemblyFlags & AssemblyFlags.Major) != 0)
                {
                    writer.Write(assemblyName.Version.Major);
                }
                if ((assemblyFlags & AssemblyFlags.Minor) != 0)
                {
                    writer.Write(assemblyName.Version.Minor);
                }
                if ((assemblyFlags & AssemblyFlags.Build) != 0)
                {
                    writer.Write(assemblyName.Version.Build);
                }
                if ((assemblyFlags & AssemblyFlags.Revision) != 0)
                {
                    writer.Write(assemblyName.Version.Revision);
                }
                if ((assemblyFlags & AssemblyFlags.PublicKeyToken) != 0)
                {
                    var publicKeyToken = assemblyName.GetPublicKeyToken();
                    if (publicKeyToken == null)
                    {
                        publicKeyToken = new byte[0];
                    }
                    writer.Write(publicKeyToken);
                }

                // The finished bytes are taken from the stream and their length is added to the
                // total.
                assemblySection = stream.ToArray();
                offset += assemblySection.Length;
                writer.Close();
            }

            byte[] allowedDomainsSection = null;
            if ((EvaluationFlags & EvaluationFlags.AllowedDomains) != 0)
            {
                EvaluationFlags |= EvaluationFlags.AllowedDomains;
                // Same shape as the user data section: a 2-byte length, then the UTF-8 bytes.
                var allowedDomainsBytes = Encoding.UTF8.GetBytes(allowedDomains);
                var allowedDomainsLength = BitConverter.GetBytes((ushort)allowedDomainsBytes.Length);
                allowedDomainsSection = new byte[allowedDomainsBytes.Length + sizeof(ushort)];
                allowedDomainsLength.CopyTo(allowedDomainsSection, 0);
                allowedDomainsBytes.CopyTo(allowedDomainsSection, sizeof(ushort));
                offset += allowedDomainsSection.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.CustomData) != 0)
            {
                EvaluationFlags |= EvaluationFlags.CustomData;
                // Custom data takes one length byte plus its bytes, so its length must fit in a
                // byte.
                offset += customData.Length + 1;
            }

            if ((EvaluationFlags & EvaluationFlags.ActivationTime) != 0)
            {
                EvaluationFlags |= EvaluationFlags.ActivationTime;
                // Activation time is stored as raw DateTime ticks, unlike the other dates, which
                // are written as file times.
                offset += sizeof(long);
            }

            byte[] extendedInfoSection = null;
            if ((EvaluationFlags & EvaluationFlags.ExtendedInfo) != 0)
            {
                EvaluationFlags |= EvaluationFlags.ExtendedInfo;
                // Same 2-byte length plus UTF-8 shape as user data and allowed domains.
                var extendedInfoBytes = Encoding.UTF8.GetBytes(extendedInfo);
                var extendedInfoLength = BitConverter.GetBytes((ushort)extendedInfoBytes.Length);
                extendedInfoSection = new byte[extendedInfoBytes.Length + sizeof(ushort)];
                extendedInfoLength.CopyTo(extendedInfoSection, 0);
                extendedInfoBytes.CopyTo(extendedInfoSection, sizeof(ushort));
                offset += extendedInfoSection.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.FloatingHeartBeatInterval) != 0)
            {
                EvaluationFlags |= EvaluationFlags.FloatingHeartBeatInterval;
                offset += sizeof(int);
            }

            // These two fields are chosen by their values, not by the incoming flags. A nonzero
            // value sets the bit and adds one byte; zero clears the bit through a mask that leaves
            // it out.
            if (GatewayCode != 0)
            {
                EvaluationFlags |= EvaluationFlags.NotificationCode;
                offset ++;
            }
            else
            {
                // This mask lists every bit except NotificationCode, so only that bit is cleared.
                EvaluationFlags &= EvaluationFlags.MagicNumber | EvaluationFlags.Reserved1 | EvaluationFlags.ProtectionInput | EvaluationFlags.ProtectedData |
                EvaluationFlags.CreationDate | EvaluationFlags.ExpirationDate | EvaluationFlags.MachineCode | EvaluationFlags.UserData |
                EvaluationFlags.KeyAlgorithm | EvaluationFlags.SignAlgorithm | EvaluationFlags.TrialPeriod | EvaluationFlags.DeviceLimit |
                EvaluationFlags.Reserved2 | EvaluationFlags.UserCount | EvaluationFlags.FreeUpgradePeriod | EvaluationFlags.AuxValue1 |
                EvaluationFlags.AuxValue2 | EvaluationFlags.Reserved3 | EvaluationFlags.Reserved4 | EvaluationFlags.AssemblyInfo |
                EvaluationFlags.Reserved5 | EvaluationFlags.Reserved6 | EvaluationFlags.AllowedDomains | EvaluationFlags.CustomData |
                EvaluationFlags.Reserved7 | EvaluationFlags.LocalClockSkewed | EvaluationFlags.ActivationTime | EvaluationFlags.ExtendedInfo |
                EvaluationFlags.Reserved8 | EvaluationFlags.FloatingHeartBeatInterval | EvaluationFlags.RemoteSessionFlags;
            }

            if (remoteSessionFlags != 0)
            {
                EvaluationFlags |= EvaluationFlags.RemoteSessionFlags;
                offset ++;
            }
            else
            {
                // This mask lists every bit except RemoteSessionFlags, so only that bit is
                // cleared.
                EvaluationFlags &= EvaluationFlags.MagicNumber | EvaluationFlags.Reserved1 | EvaluationFlags.ProtectionInput | EvaluationFlags.ProtectedData |
                EvaluationFlags.CreationDate | EvaluationFlags.ExpirationDate | EvaluationFlags.MachineCode | EvaluationFlags.UserData |
                EvaluationFlags.KeyAlgorithm | EvaluationFlags.SignAlgorithm | EvaluationFlags.TrialPeriod | EvaluationFlags.DeviceLimit |
                EvaluationFlags.Reserved2 | EvaluationFlags.UserCount | EvaluationFlags.FreeUpgradePeriod | EvaluationFlags.AuxValue1 |
                EvaluationFlags.AuxValue2 | EvaluationFlags.Reserved3 | EvaluationFlags.Reserved4 | EvaluationFlags.AssemblyInfo |
                EvaluationFlags.Reserved5 | EvaluationFlags.Reserved6 | EvaluationFlags.AllowedDomains | EvaluationFlags.CustomData |
                EvaluationFlags.Reserved7 | EvaluationFlags.LocalClockSkewed | EvaluationFlags.ActivationTime | EvaluationFlags.ExtendedInfo |
                EvaluationFlags.Reserved8 | EvaluationFlags.FloatingHeartBeatInterval | EvaluationFlags.NotificationCode;
            }

            // Lease expiry and server machine code depend on bits inside remoteSessionFlags rather
            // than on EvaluationFlags. They are written after the remote session byte, which tells
            // a reader whether they are present.
            if ((remoteSessionFlags & LicenseStateFlags.LeaseExpiry) != 0)
            {
                offset += sizeof(long);
            }

            if ((remoteSessionFlags & LicenseStateFlags.ServerMachineCode) != 0)
            {
                offset += serverMachineCode.Length + sizeof(ushort);
            }

            // Serialize each attribute
            var result = new byte[offset];
            // The write order below differs from the sizing order above. Only the total has to
            // match; this write order is the layout a reader must follow.
            var destinationOffset = 0;

            // The header is written after all the flag changes above, so it matches the sections
            // that follow. BitConverter uses the platform's byte order.
            var currentBytes = BitConverter.GetBytes((uint)EvaluationFlags);
            currentBytes.CopyTo(result, destinationOffset);
            destinationOffset += sizeof(uint);

            if ((EvaluationFlags & EvaluationFlags.MagicNumber) != 0)
            {
                // MagicNumber is written as a 4-byte int, right after the header.
                currentBytes = BitConverter.GetBytes((int)MagicNumber);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(int);
            }

            if ((EvaluationFlags & EvaluationFlags.CreationDate) != 0)
            {
                // ToFileTime converts to UTC 100-nanosecond intervals since 1601 and throws for
                // earlier dates.
                currentBytes = BitConverter.GetBytes(creationDate.ToFileTime());
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(long);
            }

            if ((EvaluationFlags & EvaluationFlags.ExpirationDate) != 0)
            {
                currentBytes = BitConverter.GetBytes(expirationDate.ToFileTime());
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(long);
            }

            if ((EvaluationFlags & EvaluationFlags.MachineCode) != 0)
            {
                // A 2-byte length, then the machine code bytes, matching the size counted in the
                // first pass.
                currentBytes = BitConverter.GetBytes((ushort)machineCode.Length);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
                machineCode.CopyTo(result, destinationOffset);
                destinationOffset += machineCode.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.KeyAlgorithm) != 0)
            {
                currentBytes = BitConverter.GetBytes(keyAlgo);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.SignAlgorithm) != 0)
            {
                currentBytes = BitConverter.GetBytes(signAlgo);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.TrialPeriod) != 0)
            {
                currentBytes = BitConverter.GetBytes(trialPeriod);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.DeviceLimit) != 0)
            {
                currentBytes = BitConverter.GetBytes(deviceLimit);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.UserCount) != 0)
            {
                // One byte holding the low 8 bits of userCount.
                result[destinationOffset] = (byte)userCount;
                destinationOffset++;
            }
            if ((EvaluationFlags & EvaluationFlags.FreeUpgradePeriod) != 0)
            {
                currentBytes = BitConverter.GetBytes(freeUpgradePeriod);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.AuxValue1) != 0)
            {
                currentBytes = BitConverter.GetBytes(auxValue1);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            if ((EvaluationFlags & EvaluationFlags.AuxValue2) != 0)
            {
                currentBytes = BitConverter.GetBytes(auxValue2);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
            }

            // User data is written after the fixed-size fields, even though it was sized earlier.
            if ((EvaluationFlags & EvaluationFlags.UserData) != 0)
            {
                userDataSection.CopyTo(result, destinationOffset);
                destinationOffset += userDataSection.Length;
            }

            // The protected blob follows user data directly, with no length prefix, and is skipped
            // when empty.
            if ((EvaluationFlags & EvaluationFlags.ProtectedData) != 0 && protectedData != null && protectedData.Length > 0)
            {
                protectedData.CopyTo(result, destinationOffset);
                destinationOffset += protectedData.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.AssemblyInfo) != 0)
            {
                // The assembly section built in the first pass is copied as is, starting with its
                // inner flag byte.
                assemblySection.CopyTo(result, destinationOffset);
                destinationOffset += assemblySection.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.AllowedDomains) != 0)
            {
                allowedDomainsSection.CopyTo(result, destinationOffset);
                destinationOffset += allowedDomainsSection.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.CustomData) != 0)
            {
                // The length byte comes before the bytes, matching the single extra byte counted
                // in the first pass.
                result[destinationOffset] = (byte)customData.Length;
                destinationOffset++;
                customData.CopyTo(result, destinationOffset);
                destinationOffset += customData.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.ActivationTime) != 0)
            {
                // Local and UTC DateTimes with the same clock reading give the same Ticks value,
                // since no conversion is done here.
                currentBytes = BitConverter.GetBytes(activationTime.Ticks);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(long);
            }

            if ((EvaluationFlags & EvaluationFlags.ExtendedInfo) != 0)
            {
                extendedInfoSection.CopyTo(result, destinationOffset);
                destinationOffset += extendedInfoSection.Length;
            }

            if ((EvaluationFlags & EvaluationFlags.FloatingHeartBeatInterval) != 0)
            {
                // The heartbeat interval is a 4-byte int.
                currentBytes = BitConverter.GetBytes(floatingHeartBeatInterval);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(int);
            }

            if ((EvaluationFlags & EvaluationFlags.NotificationCode) != 0)
            {
                // Only the low byte of GatewayCode is stored.
                result[destinationOffset] = (byte)GatewayCode;
                destinationOffset++;
            }

            if ((EvaluationFlags & EvaluationFlags.RemoteSessionFlags) != 0)
            {
                // Only the low byte of remoteSessionFlags is stored; the lease and server machine
                // code tests below read the full value.
                result[destinationOffset] = (byte)remoteSessionFlags;
                destinationOffset++;
            }

            if ((remoteSessionFlags & LicenseStateFlags.LeaseExpiry) != 0)
            {
                // Lease expiry uses the same file-time encoding as the creation and expiration
                // dates.
                currentBytes = BitConverter.GetBytes(leaseExpiry.ToFileTime());
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(long);
            }

            if ((remoteSessionFlags & LicenseStateFlags.ServerMachineCode) != 0)
            {
                // A 2-byte length, then the server machine code bytes, in the same shape as the
                // machine code field.
                currentBytes = BitConverter.GetBytes((ushort)serverMachineCode.Length);
                currentBytes.CopyTo(result, destinationOffset);
                destinationOffset += sizeof(ushort);
                serverMachineCode.CopyTo(result, destinationOffset);
                destinationOffset += serverMachineCode.Length;
            }

            return result;
        }
    }
}
