/*
 * Builds the binary form of a license: a 4-byte flag word followed by optional fields, each
 * present only when its bit in flags or extendedFlags is set. GetLicenseBytes works in two passes.
 * First it walks the flags, adding each field's size and building the variable-length blocks
 * (name, assembly info, location, instance code, custom string). Then it allocates one array and
 * copies the fields in a fixed order. Along the way it updates flags, extendedFlags, assemblyFlags
 * and the cached encryptedHiddenData, so the flag word it writes describes the fields that follow
 * it. When hidden data needs encrypting, it calls itself under a narrowed flag set to get the key
 * bytes.
 */
using System;
using System.IO;
using System.Text;

namespace LogicNP.CryptoLicensing {
	/// <summary>
	/// Use CryptoLicense to generate and manage licenses.
	/// </summary>
	public partial class CryptoLicense {

		/// <summary>
		/// Serializes the license fields into a byte array.
		/// </summary>
		/// <returns>Serialized license data.</returns>
	
		internal byte[] GetLicenseBytes() {

			// Holds the length-prefixed licensee name, built while sizing and copied in one of two
			// places depending on how long the name is.
			byte[] nameBlock = null;
			// Starts at 4 for the flag word that always leads the output. The output array is
			// allocated from this total, so sizing and writing must agree field by field.
			int length = 4;

			if((flags & BitFlags.HasLicenseId) != 0) {
				length += 4;
			}

			// Hidden data is encrypted only when no instance code is set, using a key made from
			// this license's own serialized bytes.
			if((flags & BitFlags.HasEncryptedData) != 0 &&
				(flags & BitFlags.HasInstanceCode) == 0
			) {
				// Saved so the flag word can be restored after the nested serialization below.
				BitFlags savedFlags = flags;
				// This mask keeps every bit except Reserved1, and the next one drops
				// HasEncryptedData, so together they clear just those two bits.
				flags &= BitFlags.HasLicenseId | BitFlags.InnerBlock | BitFlags.HasEncryptedData |
					BitFlags.HasDateGenerated | BitFlags.HasDateExpires | BitFlags.HasMachineCode |
					BitFlags.HasLicenseeName | BitFlags.HasMaxUsageDays | BitFlags.HasMaxUniqueUsageDays |
					BitFlags.HasMaxExecutions | BitFlags.HasMaxActivations | BitFlags.Reserved2 |
					BitFlags.HasFeatures | BitFlags.HasMaxInstances | BitFlags.HasMaxCopies |
					BitFlags.HasMaxUsers | BitFlags.Reserved3 | BitFlags.Reserved4 |
					BitFlags.HasLicensedAssembly | BitFlags.Reserved5 | BitFlags.Reserved6 |
					BitFlags.HasAssemblyLocation | BitFlags.HasExtraBytes | BitFlags.Reserved7 |
					BitFlags.Reserved8 | BitFlags.HasMaxUsageTime | BitFlags.HasInstanceCode |
					BitFlags.Reserved9 | BitFlags.HasSerialNumber | BitFlags.HasLicenseType |
					BitFlags.HasExtendedFlags;

				// Clearing HasEncryptedData keeps the nested GetLicenseBytes call from entering
				// this branch again, which ends the recursion after one level.
				flags &= BitFlags.HasLicenseId | BitFlags.Reserved1 | BitFlags.InnerBlock |
					BitFlags.HasDateGenerated | BitFlags.HasDateExpires | BitFlags.HasMachineCode |
					BitFlags.HasLicenseeName | BitFlags.HasMaxUsageDays | BitFlags.HasMaxUniqueUsageDays |
					BitFlags.HasMaxExecutions | BitFlags.HasMaxActivations | BitFlags.Reserved2 |
					BitFlags.HasFeatures | BitFlags.HasMaxInstances | BitFlags.HasMaxCopies |
					BitFlags.HasMaxUsers | BitFlags.Reserved3 | BitFlags.Reserved4 |
					BitFlags.HasLicensedAssembly | BitFlags.Reserved5 | BitFlags.Reserved6 |
					BitFlags.HasAssemblyLocation | BitFlags.HasExtraBytes | BitFlags.Reserved7 |
					BitFlags.Reserved8 | BitFlags.HasMaxUsageTime | BitFlags.HasInstanceCode |
					BitFlags.Reserved9 | BitFlags.HasSerialNumber | BitFlags.HasLicenseType |
					BitFlags.HasExtendedFlags;

				// InnerBlock is set only in the flag word of the nested serialization used as the
				// key.
				flags |= BitFlags.InnerBlock;

				// The result is cached in encryptedHiddenData, and later calls reuse it. After the
				// first call, a change to hiddenData is not picked up unless this field is reset
				// to null.
				if(encryptedHiddenData == null) {
					// The nested call may change flags itself, which is why flags is overwritten
					// from savedFlags next. Any change it makes to extendedFlags stays.
					byte[] blockKey = GetLicenseBytes();
					encryptedHiddenData = LicenseCrypt.Encrypt(hiddenData, blockKey);
				}

				flags = savedFlags | BitFlags.HasEncryptedData;
				// Encrypted data carries no length prefix; its bytes count directly.
				length += encryptedHiddenData.Length;
			}

			// Dates are stored as 8-byte file-time values.
			if((flags & BitFlags.HasDateGenerated) != 0) {
				length += 8;
			}

			if((flags & BitFlags.HasDateExpires) != 0) {
				length += 8;
			}

			// Machine code is preceded by a 2-byte length.
			if((flags & BitFlags.HasMachineCode) != 0) {
				length += machineCode.Length + 2;
			}

			byte[] nameBytes;
			// For the name "Ann", nameBytes is 3 bytes and the length prefix is 2, so nameBlock is
			// 5 bytes.
			if(!StringExtensions.IsNullOrEmpty(licenseeName)) {
				nameBytes = Encoding.UTF8.GetBytes(licenseeName);
				byte[] nameLengthBytes = null;
				// A byte count above 65535 cannot fit a ushort, so a 4-byte length is used
				// instead.
				if(nameBytes.Length > 65535) {
					nameLengthBytes = BitConverter.GetBytes((uint)nameBytes.Length);
					// LongLicenseeName sends the name to the very end of the output, after the
					// extended fields. HasLicenseeName is not set on this path.
					extendedFlags |= SerialFlags.LongLicenseeName;
				}
				else {
					nameLengthBytes = BitConverter.GetBytes((ushort)nameBytes.Length);
					flags |= BitFlags.HasLicenseeName;
				}
				// Layout of nameBlock: length prefix first, then the UTF-8 name bytes.
				nameBlock = new byte[nameBytes.Length + nameLengthBytes.Length];
				nameLengthBytes.CopyTo(nameBlock, 0);
				nameBytes.CopyTo(nameBlock, nameLengthBytes.Length);
				length += nameBlock.Length;
			}

			if((flags & BitFlags.HasMaxUsageDays) != 0) {
				length += 2;
			}

			if((flags & BitFlags.HasMaxExecutions) != 0) {
				length += 2;
			}

			if((flags & BitFlags.HasMaxUniqueUsageDays) != 0) {
				length += 2;
			}

			if((flags & BitFlags.HasMaxActivations) != 0) {
				length += 2;
			}

			// Features take a single byte.
			if((flags & BitFlags.HasFeatures) != 0) {
				++length;
			}

			if((flags & BitFlags.HasMaxInstances) != 0) {
				length += 2;
			}

			if((flags & BitFlags.HasMaxCopies) != 0) {
				length += 2;
			}

			if((flags & BitFlags.HasMaxUsers) != 0) {
				length += 2;
			}

			byte[] securityKeyBytes = null;
			if((flags & BitFlags.HasLicensedAssembly) != 0) {
				// Rebuilt on every call. Each Has bit is set only for a component that is present,
				// and the writer below emits exactly those.
				assemblyFlags = AssemblyInfoFlags.Default;
				if(licensedAssembly != null) {
					if(!StringExtensions.IsNullOrEmpty(licensedAssembly.Name)) {
						assemblyFlags |= AssemblyInfoFlags.HasName;
					}
					// A negative or int.MaxValue component is left out of the block.
					if(licensedAssembly.Version.Major < int.MaxValue && licensedAssembly.Version.Major >= 0) {
						assemblyFlags |= AssemblyInfoFlags.HasMajor;
					}
					if(licensedAssembly.Version.Minor < int.MaxValue && licensedAssembly.Version.Minor >= 0) {
						assemblyFlags |= AssemblyInfoFlags.HasMinor;
					}
					if(licensedAssembly.Version.Build < int.MaxValue && licensedAssembly.Version.Build >= 0) {
						assemblyFlags |= AssemblyInfoFlags.HasBuild;
					}
					if(licensedAssembly.Version.Revision < int.MaxValue && licensedAssembly.Version.Revision >= 0) {
						assemblyFlags |= AssemblyInfoFlags.HasRevision;
					}
					if(!StringExtensions.IsNullOrEmpty(licensedAssembly.GetPublicKeyToken())) {
						assemblyFlags |= AssemblyInfoFlags.HasPublicKeyToken;
					}
				}

				// The block length is not known until it has been written, so it is built in a
				// stream first.
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);

				// The flags byte leads the block. A null licensedAssembly still yields this 1-byte
				// block.
				writer.Write((byte)assemblyFlags);
				if((assemblyFlags & AssemblyInfoFlags.HasName) != 0) {
					// BinaryWriter.Write(string) puts a 7-bit-encoded length in front of the UTF-8
					// bytes.
					writer.Write(licensedAssembly.Name);
				}
				if((assemblyFlags & AssemblyInfoFlags.HasMajor) != 0) {
					// Each version component is written as a 4-byte int.
					writer.Write(licensedAssembly.Version.Major);
				}
				if((assemblyFlags & AssemblyInfoFlags.HasMinor) != 0) {
					writer.Write(licensedAssembly.Version.Minor);
				}
				if((assemblyFlags & AssemblyInfoFlags.HasBuild) != 0) {
					writer.Write(licensedAssembly.Version.Build);
				}
				if((assemblyFlags & AssemblyInfoFlags.HasRevision) != 0) {
					writer.Write(licensedAssembly.Version.Revision);
				}
				if((assemblyFlags & AssemblyInfoFlags.HasPublicKeyToken) != 0) {
					var publicKeyToken = licensedAssembly.GetPublicKeyToken();
					if(publicKeyToken == null) {
						publicKeyToken = new byte[0];
					}
					// A byte array is written raw, with no length prefix.
					writer.Write(publicKeyToken);
				}

				securityKeyBytes = stream.ToArray();
				length += securityKeyBytes.Length;
				writer.Close();
			}

			byte[] assemblyLocationBytes = null;
			if((flags & BitFlags.HasAssemblyLocation) != 0) {

				// The location is written as a 2-byte ushort length, then the UTF-8 bytes. The
				// cast keeps only the low 16 bits of the length.
				var locationBytes = Encoding.UTF8.GetBytes(assemblyLocation);
				var locationLengthBytes = BitConverter.GetBytes((ushort)locationBytes.Length);
				assemblyLocationBytes = new byte[locationBytes.Length + 2];

				locationLengthBytes.CopyTo(assemblyLocationBytes, 0);
				locationBytes.CopyTo(assemblyLocationBytes, 2);
				length += assemblyLocationBytes.Length;
			}

			if((flags & BitFlags.HasExtraBytes) != 0) {
				// Extra bytes take a 1-byte length prefix.
				length += extraBytes.Length + 1;
			}

			// The usage time is stored as its 8-byte Ticks value.
			if((flags & BitFlags.HasMaxUsageTime) != 0) {
				length += 8;
			}

			byte[] instanceCodeBytes = null;
			if((flags & BitFlags.HasInstanceCode) != 0) {
				// Uses the same layout as the location block: a 2-byte length, then the UTF-8
				// bytes.
				var codeBytes = Encoding.UTF8.GetBytes(instanceCode);
				var codeLengthBytes = BitConverter.GetBytes((ushort)codeBytes.Length);
				instanceCodeBytes = new byte[codeBytes.Length + 2];

				codeLengthBytes.CopyTo(instanceCodeBytes, 0);
				codeBytes.CopyTo(instanceCodeBytes, 2);
				length += instanceCodeBytes.Length;
			}

			if((flags & BitFlags.HasSerialNumber) != 0) {
				length += 4;
			}

			// The license type byte is written only when it is non-zero. Otherwise the mask drops
			// HasLicenseType, so the flag word never announces a byte that is not written.
			if(licenseType != 0) {
				flags |= BitFlags.HasLicenseType;
				++length;
			}
			else {
				flags &= BitFlags.HasLicenseId | BitFlags.Reserved1 | BitFlags.InnerBlock | BitFlags.HasEncryptedData |
					BitFlags.HasDateGenerated | BitFlags.HasDateExpires | BitFlags.HasMachineCode |
					BitFlags.HasLicenseeName | BitFlags.HasMaxUsageDays | BitFlags.HasMaxUniqueUsageDays |
					BitFlags.HasMaxExecutions | BitFlags.HasMaxActivations | BitFlags.Reserved2 |
					BitFlags.HasFeatures | BitFlags.HasMaxInstances | BitFlags.HasMaxCopies |
					BitFlags.HasMaxUsers | BitFlags.Reserved3 | BitFlags.Reserved4 |
					BitFlags.HasLicensedAssembly | BitFlags.Reserved5 | BitFlags.Reserved6 |
					BitFlags.HasAssemblyLocation | BitFlags.HasExtraBytes | BitFlags.Reserved7 |
					BitFlags.Reserved8 | BitFlags.HasMaxUsageTime | BitFlags.HasInstanceCode |
					BitFlags.Reserved9 | BitFlags.HasSerialNumber | BitFlags.HasExtendedFlags;
			}

			// This comes after the name sizing, which may set LongLicenseeName. The else mask
			// drops only HasExtendedFlags.
			if(extendedFlags != 0) {
				flags |= BitFlags.HasExtendedFlags;
				++length;
			}
			else {
				flags &= BitFlags.HasLicenseId | BitFlags.Reserved1 | BitFlags.InnerBlock | BitFlags.HasEncryptedData |
					BitFlags.HasDateGenerated | BitFlags.HasDateExpires | BitFlags.HasMachineCode |
					BitFlags.HasLicenseeName | BitFlags.HasMaxUsageDays | BitFlags.HasMaxUniqueUsageDays |
					BitFlags.HasMaxExecutions | BitFlags.HasMaxActivations | BitFlags.Reserved2 |
					BitFlags.HasFeatures | BitFlags.HasMaxInstances | BitFlags.HasMaxCopies |
					BitFlags.HasMaxUsers | BitFlags.Reserved3 | BitFlags.Reserved4 |
					BitFlags.HasLicensedAssembly | BitFlags.Reserved5 | BitFlags.Reserved6 |
					BitFlags.HasAssemblyLocation | BitFlags.HasExtraBytes | BitFlags.Reserved7 |
					BitFlags.Reserved8 | BitFlags.HasMaxUsageTime | BitFlags.HasInstanceCode |
					BitFlags.Reserved9 | BitFlags.HasSerialNumber | BitFlags.HasLicenseType;
			}

			// The extended fields are sized straight from extendedFlags, not from the flag word.
			if((extendedFlags & SerialFlags.HasActivationDate) != 0) {
				length += 8;
			}

			// Custom data takes a 2-byte length prefix.
			if((extendedFlags & SerialFlags.HasCustomData) != 0) {
				length += customData.Length + 2;
			}

			byte[] customStringBytes = null;
			if((extendedFlags & SerialFlags.HasCustomString) != 0) {
				var stringBytes = Encoding.UTF8.GetBytes(customString);
				var stringLengthBytes = BitConverter.GetBytes((ushort)stringBytes.Length);
				customStringBytes = new byte[stringBytes.Length + 2];

				stringLengthBytes.CopyTo(customStringBytes, 0);
				stringBytes.CopyTo(customStringBytes, 2);

				length += customStringBytes.Length;
			}

			// The order of writing below differs from the order of sizing, but each field adds the
			// same number of bytes in both passes.
			byte[] licenseBytes = new byte[length];
			int offset = 0;

			// Written after all the flag changes above, so the flag word reflects the final set of
			// fields. BitConverter uses the machine's byte order here and throughout.
			byte[] uintBytes = BitConverter.GetBytes((uint)flags);
			uintBytes.CopyTo(licenseBytes, offset);
			offset += 4;

			if((flags & BitFlags.HasLicenseId) != 0) {
				// With only HasLicenseId and HasDateGenerated set, the array is 4 + 4 + 8 = 16
				// bytes.
				uintBytes = BitConverter.GetBytes((int)licenseId);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 4;
			}

			if((flags & BitFlags.HasDateGenerated) != 0) {
				// ToFileTime converts the date to UTC and counts 100-nanosecond intervals since
				// 1601. It throws for earlier dates.
				uintBytes = BitConverter.GetBytes(dateGenerated.ToFileTime());
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 8;
			}

			if((flags & BitFlags.HasDateExpires) != 0) {
				uintBytes = BitConverter.GetBytes(dateExpires.ToFileTime());
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 8;
			}

			if((flags & BitFlags.HasMachineCode) != 0) {
				// The length is written as a 2-byte short ahead of the machine code bytes.
				uintBytes = BitConverter.GetBytes((short)machineCode.Length);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
				machineCode.CopyTo(licenseBytes, offset);
				offset += machineCode.Length;
			}

			if((flags & BitFlags.HasMaxUsageDays) != 0) {
				uintBytes = BitConverter.GetBytes(maxUsageDays);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasMaxUniqueUsageDays) != 0) {
				uintBytes = BitConverter.GetBytes(maxUniqueUsageDays);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasMaxExecutions) != 0) {
				uintBytes = BitConverter.GetBytes(maxExecutions);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasMaxActivations) != 0) {
				uintBytes = BitConverter.GetBytes(maxActivations);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasFeatures) != 0) {
				// Only the low 8 bits of features are kept.
				licenseBytes[offset] = (byte)features;
				++offset;
			}

			if((flags & BitFlags.HasMaxInstances) != 0) {
				uintBytes = BitConverter.GetBytes(maxInstances);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasMaxCopies) != 0) {
				uintBytes = BitConverter.GetBytes(maxCopies);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			if((flags & BitFlags.HasMaxUsers) != 0) {
				uintBytes = BitConverter.GetBytes(maxUsers);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
			}

			// Short names go here. Long names are written at the end instead.
			if((flags & BitFlags.HasLicenseeName) != 0) {
				nameBlock.CopyTo(licenseBytes, offset);
				offset += nameBlock.Length;
			}

			// Written only when a non-empty encrypted block exists, with no length prefix.
			if((flags & BitFlags.HasEncryptedData) != 0 &&
				encryptedHiddenData != null && encryptedHiddenData.Length > 0
			) {
				encryptedHiddenData.CopyTo(licenseBytes, offset);
				offset += encryptedHiddenData.Length;
			}

			if((flags & BitFlags.HasLicensedAssembly) != 0) {
				securityKeyBytes.CopyTo(licenseBytes, offset);
				offset += securityKeyBytes.Length;
			}

			if((flags & BitFlags.HasAssemblyLocation) != 0) {
				assemblyLocationBytes.CopyTo(licenseBytes, offset);
				offset += assemblyLocationBytes.Length;
			}

			if((flags & BitFlags.HasExtraBytes) != 0) {
				// The cast keeps only the low 8 bits of the extra-bytes count.
				licenseBytes[offset] = (byte)extraBytes.Length;
				++offset;
				extraBytes.CopyTo(licenseBytes, offset);
				offset += extraBytes.Length;
			}

			if((flags & BitFlags.HasMaxUsageTime) != 0) {
				uintBytes = BitConverter.GetBytes(maxUsageTime.Ticks);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 8;
			}

			if((flags & BitFlags.HasInstanceCode) != 0) {
				instanceCodeBytes.CopyTo(licenseBytes, offset);
				offset += instanceCodeBytes.Length;
			}

			if((flags & BitFlags.HasSerialNumber) != 0) {
				uintBytes = BitConverter.GetBytes(serialNumber);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 4;
			}

			if((flags & BitFlags.HasLicenseType) != 0) {
				licenseBytes[offset] = (byte)licenseType;
				++offset;
			}

			if((flags & BitFlags.HasExtendedFlags) != 0) {
				// Only the low 8 bits of extendedFlags are stored.
				licenseBytes[offset] = (byte)extendedFlags;
				++offset;
			}

			if((extendedFlags & SerialFlags.HasActivationDate) != 0) {
				uintBytes = BitConverter.GetBytes(activationDate.ToFileTime());
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 8;
			}

			if((extendedFlags & SerialFlags.HasCustomData) != 0) {
				// Custom data is preceded by a 2-byte short length.
				uintBytes = BitConverter.GetBytes((short)customData.Length);
				uintBytes.CopyTo(licenseBytes, offset);
				offset += 2;
				customData.CopyTo(licenseBytes, offset);
				offset += customData.Length;
			}

			if((extendedFlags & SerialFlags.HasCustomString) != 0) {
				customStringBytes.CopyTo(licenseBytes, offset);
				offset += customStringBytes.Length;
			}

			// A long name goes last, with its 4-byte length prefix.
			if((extendedFlags & SerialFlags.LongLicenseeName) != 0) {
				nameBlock.CopyTo(licenseBytes, offset);
				offset += nameBlock.Length;
			}

			return licenseBytes;
		}
	}
}
