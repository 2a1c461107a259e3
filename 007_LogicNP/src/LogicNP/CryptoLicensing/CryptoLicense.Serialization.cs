/*
 * Packs a license's settings into one byte array: a 32-bit header of LicenseFlags bits, followed
 * by a field for each selected section. SerializeLicense makes two passes over the same flags. The
 * first adds up the byte count and builds the variable-length blocks. The second allocates an
 * array of that size and copies each field in a fixed order. While counting it also rewrites
 * Features, ProfileOptions and AssemblyFlags on the instance, so the header matches what gets
 * written. When activation data is requested without a product code, the method calls itself on a
 * reduced flag set and hashes that record with KeyBytes to produce ActivationData.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Browser;
using System.Collections.Generic;
using ConfigStore;

namespace LogicNP.CryptoLicensing {
	public partial class CryptoLicense {
		internal byte[] SerializeLicense() {
			// Starts at four bytes for the Features header that is written first. For example,
			// with only IssuedOn and ExpiresOn set and DateCheck and ProfileOptions both zero, the
			// total comes to 4 + 8 + 8 = 20 bytes.
			int length = 4;

			// Each counting block adds the fixed width of the field its flag selects. The write
			// pass below must advance by the same width, or the array will not be filled exactly.
			if ((this.Features & LicenseFlags.FeatureSet) != 0) {
				this.Features |= LicenseFlags.FeatureSet;
				length += sizeof(int);
			}

			// Activation data is handled only when the ActivationData flag is set and the
			// ProductCode flag is clear.
			if ((this.Features & LicenseFlags.ActivationData) != 0 && (this.Features & LicenseFlags.ProductCode) == 0) {
				// Saved so the caller's flags can be restored after the nested call below.
				LicenseFlags saveFlags = this.Features;

				// Together these two masks clear Reserved1 and ActivationData. With ActivationData
				// cleared, the nested SerializeLicense call skips this block and does not recurse
				// again.
				this.Features &= LicenseFlags.FeatureSet | LicenseFlags.ActivationHash | LicenseFlags.ActivationData | LicenseFlags.IssuedOn | LicenseFlags.ExpiresOn | LicenseFlags.ExtraData | LicenseFlags.CustomerName | LicenseFlags.BuildLimit | LicenseFlags.MajorLimit | LicenseFlags.MaxBuildNumber | LicenseFlags.MaxRevisionNumber | LicenseFlags.Reserved2 | LicenseFlags.InstanceLimit | LicenseFlags.DeviceLimit | LicenseFlags.MaxUsers | LicenseFlags.MaxCopies | LicenseFlags.Reserved3 | LicenseFlags.Reserved4 | LicenseFlags.AssemblyName | LicenseFlags.Reserved5 | LicenseFlags.Reserved6 | LicenseFlags.AllowedDomains | LicenseFlags.FeatureData | LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.TrialPeriod | LicenseFlags.ProductCode | LicenseFlags.Reserved9 | LicenseFlags.HeartBeat | LicenseFlags.DateCheck | LicenseFlags.ProfileOptions;

				this.Features &= LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.ActivationHash | LicenseFlags.IssuedOn | LicenseFlags.ExpiresOn | LicenseFlags.ExtraData | LicenseFlags.CustomerName | LicenseFlags.BuildLimit | LicenseFlags.MajorLimit | LicenseFlags.MaxBuildNumber | LicenseFlags.MaxRevisionNumber | LicenseFlags.Reserved2 | LicenseFlags.InstanceLimit | LicenseFlags.DeviceLimit | LicenseFlags.MaxUsers | LicenseFlags.MaxCopies | LicenseFlags.Reserved3 | LicenseFlags.Reserved4 | LicenseFlags.AssemblyName | LicenseFlags.Reserved5 | LicenseFlags.Reserved6 | LicenseFlags.AllowedDomains | LicenseFlags.FeatureData | LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.TrialPeriod | LicenseFlags.ProductCode | LicenseFlags.Reserved9 | LicenseFlags.HeartBeat | LicenseFlags.DateCheck | LicenseFlags.ProfileOptions;

				// The record that gets hashed carries the ActivationHash bit in its header.
				this.Features |= LicenseFlags.ActivationHash;
				// An existing ActivationData value is reused. Only a null value causes the reduced
				// record to be built and hashed with KeyBytes.
				if (this.ActivationData == null) {
					byte[] runTimeRecord = this.SerializeLicense();
					this.ActivationData = HashProvider.ComputeHash(this.KeyBytes, runTimeRecord);
				}

				// Features returns to the saved value with ActivationData set, undoing the masks
				// and bits applied for the nested call.
				this.Features = saveFlags | LicenseFlags.ActivationData;

				// ActivationData is counted with no length prefix, and it is written that way too.
				length += this.ActivationData.Length;
			}

			if ((this.Features & LicenseFlags.IssuedOn) != 0) {
				this.Features |= LicenseFlags.IssuedOn;
				length += sizeof(long);
			}
			if ((this.Features & LicenseFlags.ExpiresOn) != 0) {
				this.Features |= LicenseFlags.ExpiresOn;
				length += sizeof(long);
			}
			if ((this.Features & LicenseFlags.ExtraData) != 0) {
				this.Features |= LicenseFlags.ExtraData;
				// Extra data takes a two-byte length followed by its bytes.
				length += this.ExtraData.Length + sizeof(short);
			}
			byte[] customerNameData = null;
			// The customer name is chosen by its value, not by an incoming flag. A non-empty name
			// is always included, and its length-prefixed block is built here.
			if (!Base64Codec.IsNullOrEmpty(this.CustomerName)) {
				byte[] nameBytes = Encoding.UTF8.GetBytes(this.CustomerName);
				byte[] nameSize = null;

				// Names longer than 65535 UTF-8 bytes get a four-byte length and are marked
				// through ProfileOptions rather than Features. They are then written at the very
				// end of the record instead of after MaxCopies. For example, "Ann" encodes to 3
				// bytes, takes the two-byte branch and gives a 5-byte customerNameData.
				if (nameBytes.Length > 0xFFFF) {
					nameSize = BitConverter.GetBytes((uint)nameBytes.Length);
					this.ProfileOptions |= EnvironmentFlags.LongCustomerName;
				}
				else {
					nameSize = BitConverter.GetBytes((ushort)nameBytes.Length);
					this.Features |= LicenseFlags.CustomerName;
				}

				customerNameData = new byte[nameBytes.Length + nameSize.Length];
				nameSize.CopyTo(customerNameData, 0);
				nameBytes.CopyTo(customerNameData, nameSize.Length);

				length += customerNameData.Length;
			}
			// MaxBuildNumber is counted before MajorLimit here, but the write pass puts MajorLimit
			// first. Only the total matters while counting.
			if ((this.Features & LicenseFlags.BuildLimit) != 0) {
				this.Features |= LicenseFlags.BuildLimit;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxBuildNumber) != 0) {
				this.Features |= LicenseFlags.MaxBuildNumber;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MajorLimit) != 0) {
				this.Features |= LicenseFlags.MajorLimit;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxRevisionNumber) != 0) {
				this.Features |= LicenseFlags.MaxRevisionNumber;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.InstanceLimit) != 0) {
				this.Features |= LicenseFlags.InstanceLimit;
				length += 1; // byte
			}
			if ((this.Features & LicenseFlags.DeviceLimit) != 0) {
				this.Features |= LicenseFlags.DeviceLimit;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxUsers) != 0) {
				this.Features |= LicenseFlags.MaxUsers;
				length += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxCopies) != 0) {
				this.Features |= LicenseFlags.MaxCopies;
				length += sizeof(short);
			}

			// Assembly
			byte[] assembly = null;
			// The assembly block is one AssemblyInfoFlags byte followed by each part that byte
			// selects.
			if ((this.Features & LicenseFlags.AssemblyName) != 0) {
				this.Features |= LicenseFlags.AssemblyName;

				// Reset on every call, so bits from an earlier call do not carry over. With a null
				// AssemblyName the block is just a zero flags byte.
				this.AssemblyFlags = AssemblyInfoFlags.None;
				if (this.AssemblyName != null) {
					if (!Base64Codec.IsNullOrEmpty(this.AssemblyName.Name)) {
						this.AssemblyFlags |= AssemblyInfoFlags.Name;
					}
					// A version part is included only when it lies between 0 and Int32.MaxValue -
					// 1. System.Version reports -1 for an unspecified build or revision, so such
					// parts are left out.
					if (this.AssemblyName.Version.Major < Int32.MaxValue) {
						if (this.AssemblyName.Version.Major >= 0) this.AssemblyFlags |= AssemblyInfoFlags.Major;
					}
					if (this.AssemblyName.Version.Minor < Int32.MaxValue) {
						if (this.AssemblyName.Version.Minor >= 0) this.AssemblyFlags |= AssemblyInfoFlags.Minor;
					}
					if (this.AssemblyName.Version.Build < Int32.MaxValue && this.AssemblyName.Version.Build >= 0) this.AssemblyFlags |= AssemblyInfoFlags.Build;
					if (this.AssemblyName.Version.Revision < Int32.MaxValue) {
						if (this.AssemblyName.Version.Revision >= 0) this.AssemblyFlags |= AssemblyInfoFlags.Revision;
					}
					if (!Base64Codec.IsNullOrEmpty(this.AssemblyName.GetPublicKeyToken())) {
						this.AssemblyFlags |= AssemblyInfoFlags.PublicKeyToken;
					}
				}

				// BinaryWriter writes the name with a 7-bit-encoded length prefix and each version
				// part as four bytes. It writes the token bytes raw, so the token's length is not
				// stored.
				var ms = new MemoryStream();
				var bw = new BinaryWriter(ms, Encoding.UTF8);

				bw.Write((byte)this.AssemblyFlags);
				if ((this.AssemblyFlags & AssemblyInfoFlags.Name) != 0) bw.Write(this.AssemblyName.Name);
				if ((this.AssemblyFlags & AssemblyInfoFlags.Major) != 0) bw.Write(this.AssemblyName.Version.Major);
				if ((this.AssemblyFlags & AssemblyInfoFlags.Minor) != 0) bw.Write(this.AssemblyName.Version.Minor);
				if ((this.AssemblyFlags & AssemblyInfoFlags.Build) != 0) bw.Write(this.AssemblyName.Version.Build);
				if ((this.AssemblyFlags & AssemblyInfoFlags.Revision) != 0) bw.Write(this.AssemblyName.Version.Revision);
				if ((this.AssemblyFlags & AssemblyInfoFlags.PublicKeyToken) != 0) {
					var publicKeyToken = this.AssemblyName.GetPublicKeyToken();
					if (publicKeyToken == null) publicKeyToken = new byte[0];
					bw.Write(publicKeyToken);
				}

				// The stream contents are taken before the writer is closed.
				assembly = ms.ToArray();

				length += assembly.Length;

				bw.Close();
			}

			// Allowed domains
			byte[] allowedDomainsData = null;
			// Allowed domains use a two-byte length followed by UTF-8 bytes. ProductCode and
			// MachineCode2 use the same layout below.
			if ((this.Features & LicenseFlags.AllowedDomains) != 0) {
				this.Features |= LicenseFlags.AllowedDomains;
				byte[] allowedDomainsBytes = Encoding.UTF8.GetBytes(this.AllowedDomainsText);
				byte[] allowedDomainsSize = BitConverter.GetBytes((ushort)allowedDomainsBytes.Length);
				allowedDomainsData = new byte[allowedDomainsBytes.Length + 2];
				allowedDomainsSize.CopyTo(allowedDomainsData, 0);
				allowedDomainsBytes.CopyTo(allowedDomainsData, 2);
				length += allowedDomainsData.Length;
			}
			if ((this.Features & LicenseFlags.FeatureData) != 0) {
				this.Features |= LicenseFlags.FeatureData;
				// The FeatureData length is stored in a single byte.
				length += this.FeatureData.Length + 1; // 1-byte length + data
			}
			if ((this.Features & LicenseFlags.TrialPeriod) != 0) {
				this.Features |= LicenseFlags.TrialPeriod;
				length += sizeof(long);
			}
			byte[] productCodeData = null;
			if ((this.Features & LicenseFlags.ProductCode) != 0) {
				this.Features |= LicenseFlags.ProductCode;
				byte[] productCodeBytes = Encoding.UTF8.GetBytes(this.ProductCode);
				byte[] productCodeSize = BitConverter.GetBytes((ushort)productCodeBytes.Length);
				productCodeData = new byte[productCodeBytes.Length + 2];
				productCodeSize.CopyTo(productCodeData, 0);
				productCodeBytes.CopyTo(productCodeData, 2);
				length += productCodeData.Length;
			}
			if ((this.Features & LicenseFlags.HeartBeat) != 0) {
				this.Features |= LicenseFlags.HeartBeat;
				length += sizeof(int);
			}
			// DateCheck and ProfileOptions are chosen by their values, not by incoming flag bits.
			// A nonzero value sets the flag and reserves one byte; zero clears the flag.
			if (this.DateCheck != 0) {
				this.Features |= LicenseFlags.DateCheck;
				length += 1;	// byte
			}
			else {
				// This mask keeps every bit except DateCheck.
				this.Features &= LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.ActivationHash | LicenseFlags.ActivationData | LicenseFlags.IssuedOn | LicenseFlags.ExpiresOn | LicenseFlags.ExtraData | LicenseFlags.CustomerName | LicenseFlags.BuildLimit | LicenseFlags.MajorLimit | LicenseFlags.MaxBuildNumber | LicenseFlags.MaxRevisionNumber | LicenseFlags.Reserved2 | LicenseFlags.InstanceLimit | LicenseFlags.DeviceLimit | LicenseFlags.MaxUsers | LicenseFlags.MaxCopies | LicenseFlags.Reserved3 | LicenseFlags.Reserved4 | LicenseFlags.AssemblyName | LicenseFlags.Reserved5 | LicenseFlags.Reserved6 | LicenseFlags.AllowedDomains | LicenseFlags.FeatureData | LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.TrialPeriod | LicenseFlags.ProductCode | LicenseFlags.Reserved9 | LicenseFlags.HeartBeat | LicenseFlags.ProfileOptions;
			}
			if (this.ProfileOptions != 0) {
				this.Features |= LicenseFlags.ProfileOptions;
				length += 1; // byte
			}
			else {
				// This mask keeps every bit except ProfileOptions. It runs after the customer name
				// step, so a LongCustomerName bit set there makes ProfileOptions nonzero and keeps
				// the flag.
				this.Features &= LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.ActivationHash | LicenseFlags.ActivationData | LicenseFlags.IssuedOn | LicenseFlags.ExpiresOn | LicenseFlags.ExtraData | LicenseFlags.CustomerName | LicenseFlags.BuildLimit | LicenseFlags.MajorLimit | LicenseFlags.MaxBuildNumber | LicenseFlags.MaxRevisionNumber | LicenseFlags.Reserved2 | LicenseFlags.InstanceLimit | LicenseFlags.DeviceLimit | LicenseFlags.MaxUsers | LicenseFlags.MaxCopies | LicenseFlags.Reserved3 | LicenseFlags.Reserved4 | LicenseFlags.AssemblyName | LicenseFlags.Reserved5 | LicenseFlags.Reserved6 | LicenseFlags.AllowedDomains | LicenseFlags.FeatureData | LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.TrialPeriod | LicenseFlags.ProductCode | LicenseFlags.Reserved9 | LicenseFlags.HeartBeat | LicenseFlags.DateCheck;
			}
			// The trailing sections from here on are governed by ProfileOptions bits, not
			// Features, and they follow the ProfileOptions byte in the output.
			if ((this.ProfileOptions & EnvironmentFlags.LastHeartBeat) != 0) {
				length += sizeof(long);
			}
			if ((this.ProfileOptions & EnvironmentFlags.Hash) != 0) {
				// Hash takes a two-byte length followed by its bytes.
				length += this.Hash.Length + sizeof(short);
			}
			byte[] profileNameData = null;
			// MachineCode2 is encoded as UTF-8 with a two-byte length prefix.
			if ((this.ProfileOptions & EnvironmentFlags.MachineCode) != 0) {
				byte[] profileNameBytes = Encoding.UTF8.GetBytes(this.MachineCode2);
				byte[] profileNameSize = BitConverter.GetBytes((ushort)profileNameBytes.Length);
				profileNameData = new byte[profileNameBytes.Length + 2];
				profileNameSize.CopyTo(profileNameData, 0);
				profileNameBytes.CopyTo(profileNameData, 2);
				length += profileNameData.Length;
			}

			// Second pass. The array is exactly the counted size, and pos tracks the next write
			// offset.
			byte[] licenseData = new byte[length];
			int pos = 0;

			// BitConverter emits values in the platform's byte order. The header and every numeric
			// field follow that order.
			byte[] b = BitConverter.GetBytes((uint)this.Features);
			b.CopyTo(licenseData, pos);
			pos += sizeof(uint);

			// The write order defines the layout a reader must follow: header, FeatureSet, dates,
			// extra data, limits, short customer name, activation data, assembly, domains, feature
			// data, trial period, product code, heartbeat, date check, profile options, then the
			// tail driven by ProfileOptions.
			if ((this.Features & LicenseFlags.FeatureSet) != 0) {
				b = BitConverter.GetBytes((int)this.FeatureSet);
				b.CopyTo(licenseData, pos);
				pos += sizeof(int);
			}
			if ((this.Features & LicenseFlags.IssuedOn) != 0) {
				// Dates are stored as Windows file times, eight bytes each.
				b = BitConverter.GetBytes(this.IssuedOn.ToFileTime());
				b.CopyTo(licenseData, pos);
				pos += sizeof(long);
			}
			if ((this.Features & LicenseFlags.ExpiresOn) != 0) {
				b = BitConverter.GetBytes(this.ExpiresOn.ToFileTime());
				b.CopyTo(licenseData, pos);
				pos += sizeof(long);
			}
			if ((this.Features & LicenseFlags.ExtraData) != 0) {
				b = BitConverter.GetBytes((short)this.ExtraData.Length);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
				this.ExtraData.CopyTo(licenseData, pos);
				pos += this.ExtraData.Length;
			}
			// Each limit advances two bytes, matching the width counted for it earlier.
			if ((this.Features & LicenseFlags.BuildLimit) != 0) {
				b = BitConverter.GetBytes(this.BuildLimit);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MajorLimit) != 0) {
				b = BitConverter.GetBytes(this.MajorLimit);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxBuildNumber) != 0) {
				b = BitConverter.GetBytes(this.MaxBuildNumber);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxRevisionNumber) != 0) {
				b = BitConverter.GetBytes(this.MaxRevisionNumber);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.InstanceLimit) != 0) {
				// InstanceLimit is cast to a single byte, its counted width.
				licenseData[pos] = (byte)this.InstanceLimit;
				pos++;
			}
			if ((this.Features & LicenseFlags.DeviceLimit) != 0) {
				b = BitConverter.GetBytes(this.DeviceLimit);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxUsers) != 0) {
				b = BitConverter.GetBytes(this.MaxUsers);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			if ((this.Features & LicenseFlags.MaxCopies) != 0) {
				b = BitConverter.GetBytes(this.MaxCopies);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
			}
			// Names with a two-byte length go here. Longer names are appended at the end under
			// LongCustomerName.
			if ((this.Features & LicenseFlags.CustomerName) != 0) {
				customerNameData.CopyTo(licenseData, pos);
				pos += customerNameData.Length;
			}
			// ActivationData is copied raw, between the customer name and the assembly block. When
			// it is null or empty, nothing is written.
			if ((this.Features & LicenseFlags.ActivationData) != 0 && this.ActivationData != null && this.ActivationData.Length > 0) {
				this.ActivationData.CopyTo(licenseData, pos);
				pos += this.ActivationData.Length;
			}
			if ((this.Features & LicenseFlags.AssemblyName) != 0) {
				assembly.CopyTo(licenseData, pos);
				pos += assembly.Length;
			}
			if ((this.Features & LicenseFlags.AllowedDomains) != 0) {
				allowedDomainsData.CopyTo(licenseData, pos);
				pos += allowedDomainsData.Length;
			}
			if ((this.Features & LicenseFlags.FeatureData) != 0) {
				// The length byte comes first, then the FeatureData bytes.
				licenseData[pos] = (byte)this.FeatureData.Length;
				pos++;
				this.FeatureData.CopyTo(licenseData, pos);
				pos += this.FeatureData.Length;
			}
			if ((this.Features & LicenseFlags.TrialPeriod) != 0) {
				// The trial period is stored as the TimeSpan's tick count.
				b = BitConverter.GetBytes(this.TrialPeriod.Ticks);
				b.CopyTo(licenseData, pos);
				pos += sizeof(long);
			}
			if ((this.Features & LicenseFlags.ProductCode) != 0) {
				productCodeData.CopyTo(licenseData, pos);
				pos += productCodeData.Length;
			}
			if ((this.Features & LicenseFlags.HeartBeat) != 0) {
				b = BitConverter.GetBytes(this.HeartBeatMinutes);
				b.CopyTo(licenseData, pos);
				pos += sizeof(int);
			}
			// DateCheck and ProfileOptions are each cast to one byte.
			if ((this.Features & LicenseFlags.DateCheck) != 0) {
				licenseData[pos] = (byte)this.DateCheck;
				pos++;
			}
			if ((this.Features & LicenseFlags.ProfileOptions) != 0) {
				licenseData[pos] = (byte)this.ProfileOptions;
				pos++;
			}
			// The last heartbeat comes from the lastHeartBeat field and is stored as an eight-byte
			// file time.
			if ((this.ProfileOptions & EnvironmentFlags.LastHeartBeat) != 0) {
				b = BitConverter.GetBytes(this.lastHeartBeat.ToFileTime());
				b.CopyTo(licenseData, pos);
				pos += sizeof(long);
			}
			if ((this.ProfileOptions & EnvironmentFlags.Hash) != 0) {
				b = BitConverter.GetBytes((short)this.Hash.Length);
				b.CopyTo(licenseData, pos);
				pos += sizeof(short);
				this.Hash.CopyTo(licenseData, pos);
				pos += this.Hash.Length;
			}
			if ((this.ProfileOptions & EnvironmentFlags.MachineCode) != 0) {
				profileNameData.CopyTo(licenseData, pos);
				pos += profileNameData.Length;
			}
			// A long customer name, with its four-byte length prefix, is always the final section.
			if ((this.ProfileOptions & EnvironmentFlags.LongCustomerName) != 0) {
				customerNameData.CopyTo(licenseData, pos);
				pos += customerNameData.Length;
			}

			return licenseData;
		}
	}
}
