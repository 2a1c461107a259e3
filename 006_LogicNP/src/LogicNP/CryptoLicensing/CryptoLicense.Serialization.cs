using System;
using System.Text;
using System.IO;
using System.Reflection;
using Licensing;

namespace LogicNP.CryptoLicensing {

	public partial class CryptoLicense {

		/// <summary>
		/// Builds the binary license in two passes: the first adds up the size of each field that
		/// is present, the second writes the fields into a buffer of exactly that size. The layout
		/// is a 4-byte flag word followed by the optional fields in the order of the second pass.
		/// For example, a license with only HasFeatures set gives 8 bytes: the flags, then the
		/// features.
		/// </summary>
		internal byte[] SerializeLicense()
		{
			byte[] serviceUrlData = null;
			int length = 4;

			if ((Flags & LicenseFlags.HasFeatures) != 0)
			{
				Flags |= LicenseFlags.HasFeatures;
				length += 4;
			}
			if ((Flags & LicenseFlags.HasRuntimeCode) != 0 && (Flags & LicenseFlags.HasExplicitRuntimeCode) == 0)
			{
				// The runtime code is the encrypted form of this license serialized with
				// HasRuntimeCode cleared and RuntimeCodeMarker set. Clearing HasRuntimeCode also
				// stops the nested call from entering this branch again.
				LicenseFlags options = Flags;
				Flags &= ~LicenseFlags.NotHashed;
				Flags &= ~LicenseFlags.HasRuntimeCode;
				Flags |= LicenseFlags.RuntimeCodeMarker;
				// The runtime code is computed only once and then reused, so later changes to
				// other fields do not refresh it unless it is reset to null.
				if (runtimeCode == null)
				{
					byte[] valData = SerializeLicense();
					runtimeCode = BlockCipher.Encrypt(keyMaterial, valData);
				}
				// Restores the saved flags, which undoes the NotHashed and RuntimeCodeMarker
				// changes, and keeps HasRuntimeCode set.
				Flags = options | LicenseFlags.HasRuntimeCode;
				length += runtimeCode.Length;
			}
			if ((Flags & LicenseFlags.HasExpirationDate) != 0)
			{
				Flags |= LicenseFlags.HasExpirationDate;
				length += 8;
			}
			if ((Flags & LicenseFlags.HasGeneratedDate) != 0)
			{
				Flags |= LicenseFlags.HasGeneratedDate;
				length += 8;
			}
			if ((Flags & LicenseFlags.HasUserData) != 0)
			{
				Flags |= LicenseFlags.HasUserData;
				length += userData.Length + 2;
			}
			if ((Flags & LicenseFlags.HasServiceUrl) != 0)
			{
				Flags |= LicenseFlags.HasServiceUrl;

				// The service URL is stored as a 2-byte length in BitConverter's host byte order,
				// followed by its UTF-8 bytes. For example, "abc" takes 5 bytes.
				byte[] serviceUrlStringData = Encoding.UTF8.GetBytes(serviceUrl);
				byte[] serviceUrlLengthData = BitConverter.GetBytes((ushort)serviceUrlStringData.Length);

				serviceUrlData = new byte[serviceUrlStringData.Length + 2];
				serviceUrlLengthData.CopyTo(serviceUrlData, 0);
				serviceUrlStringData.CopyTo(serviceUrlData, 2);

				length += serviceUrlData.Length;
			}
			if ((Flags & LicenseFlags.HasActivationLimit) != 0)
			{
				Flags |= LicenseFlags.HasActivationLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasUniqueUsageDayLimit) != 0)
			{
				Flags |= LicenseFlags.HasUniqueUsageDayLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasUsageDayLimit) != 0)
			{
				Flags |= LicenseFlags.HasUsageDayLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasExecutionLimit) != 0)
			{
				Flags |= LicenseFlags.HasExecutionLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasInstanceLimit) != 0)
			{
				Flags |= LicenseFlags.HasInstanceLimit;
				length += 1;
			}
			if ((Flags & LicenseFlags.HasRuntimeLimit) != 0)
			{
				Flags |= LicenseFlags.HasRuntimeLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasCumulativeRuntimeLimit) != 0)
			{
				Flags |= LicenseFlags.HasCumulativeRuntimeLimit;
				length += 2;
			}
			if ((Flags & LicenseFlags.HasUserLimit) != 0)
			{
				Flags |= LicenseFlags.HasUserLimit;
				length += 2;
			}
			byte[] assemblyData = null;
			if ((Flags & LicenseFlags.HasAssemblyIdentity) != 0)
			{
				Flags |= LicenseFlags.HasAssemblyIdentity;

				AssemblyName asmName = lockedAssembly;

				// Reset on every call, so the recorded assembly flags always match the block
				// written below.
				assemblyFlags = AssemblyIdentityFlags.Base;
				if (asmName != null)
				{
					if (!CryptoUtil.IsNullOrEmpty(asmName.Name))
						assemblyFlags |= AssemblyIdentityFlags.Name;
					// System.Version reports undefined components as -1, so those components are
					// left out of the block.
					if (asmName.Version.Major < int.MaxValue && asmName.Version.Major >= 0)
						assemblyFlags |= AssemblyIdentityFlags.Major;
					if (asmName.Version.Minor < int.MaxValue && asmName.Version.Minor >= 0)
						assemblyFlags |= AssemblyIdentityFlags.Minor;
					if (asmName.Version.Build < int.MaxValue && asmName.Version.Build >= 0)
						assemblyFlags |= AssemblyIdentityFlags.Build;
					if (asmName.Version.Revision < int.MaxValue && asmName.Version.Revision >= 0)
						assemblyFlags |= AssemblyIdentityFlags.Revision;
					if (!CryptoUtil.IsNullOrEmpty(asmName.GetPublicKeyToken()))
						assemblyFlags |= AssemblyIdentityFlags.PublicKeyToken;
				}

				// BinaryWriter writes the name with a variable-length size prefix and writes each
				// version part as a 4-byte int.
				MemoryStream assemblyDataStream = new MemoryStream();
				BinaryWriter assemblyDataWriter = new BinaryWriter(assemblyDataStream, Encoding.UTF8);

				assemblyDataWriter.Write((byte)assemblyFlags);
				if ((assemblyFlags & AssemblyIdentityFlags.Name) != 0)
					assemblyDataWriter.Write(asmName.Name);
				if ((assemblyFlags & AssemblyIdentityFlags.Major) != 0)
					assemblyDataWriter.Write(asmName.Version.Major);
				if ((assemblyFlags & AssemblyIdentityFlags.Minor) != 0)
					assemblyDataWriter.Write(asmName.Version.Minor);
				if ((assemblyFlags & AssemblyIdentityFlags.Build) != 0)
					assemblyDataWriter.Write(asmName.Version.Build);
				if ((assemblyFlags & AssemblyIdentityFlags.Revision) != 0)
					assemblyDataWriter.Write(asmName.Version.Revision);
				if ((assemblyFlags & AssemblyIdentityFlags.PublicKeyToken) != 0)
				{
					byte[] publicKeyToken = asmName.GetPublicKeyToken();
					// BinaryWriter rejects a null array. The token is written with no length
					// prefix and is the last item in this block.
					if (publicKeyToken == null)
						publicKeyToken = new byte[] { };
					assemblyDataWriter.Write(publicKeyToken);
				}

				assemblyData = assemblyDataStream.ToArray();

				length += assemblyData.Length;

				assemblyDataWriter.Close();
			}

			byte[] allowedDomainsData = null;
			if ((Flags & LicenseFlags.HasAllowedDomains) != 0)
			{
				Flags |= LicenseFlags.HasAllowedDomains;

				byte[] allowedDomainsStringData = Encoding.UTF8.GetBytes(allowedDomains);
				byte[] allowedDomainsLengthData = BitConverter.GetBytes((ushort)allowedDomainsStringData.Length);

				allowedDomainsData = new byte[allowedDomainsStringData.Length + 2];
				allowedDomainsLengthData.CopyTo(allowedDomainsData, 0);
				allowedDomainsStringData.CopyTo(allowedDomainsData, 2);

				length += allowedDomainsData.Length;
			}

			if ((Flags & LicenseFlags.HasMachineCode) != 0)
			{
				Flags |= LicenseFlags.HasMachineCode;
				// The machine code is preceded by a single length byte, written with a byte cast.
				length += machineCode.Length + 1;
			}

			if ((Flags & LicenseFlags.HasValidityPeriod) != 0)
			{
				Flags |= LicenseFlags.HasValidityPeriod;
				length += 8;
			}

			byte[] explicitRuntimeCodeData = null;
			if ((Flags & LicenseFlags.HasExplicitRuntimeCode) != 0)
			{
				Flags |= LicenseFlags.HasExplicitRuntimeCode;

				byte[] explicitRuntimeCodeStringData = Encoding.UTF8.GetBytes(ExplicitRuntimeCode);
				byte[] explicitRuntimeCodeLengthData = BitConverter.GetBytes((ushort)explicitRuntimeCodeStringData.Length);

				explicitRuntimeCodeData = new byte[explicitRuntimeCodeStringData.Length + 2];
				explicitRuntimeCodeLengthData.CopyTo(explicitRuntimeCodeData, 0);
				explicitRuntimeCodeStringData.CopyTo(explicitRuntimeCodeData, 2);

				length += explicitRuntimeCodeData.Length;
			}

			if ((Flags & LicenseFlags.HasLeaseTime) != 0)
			{
				Flags |= LicenseFlags.HasLeaseTime;
				length += 4;
			}

			// This bit comes from the extendedFlags value, not from the incoming Flags. It is
			// cleared when the value is zero so that no empty byte gets written.
			if (extendedFlags != 0)
			{
				Flags |= LicenseFlags.HasExtendedFlags;
				length += 1;
			}
			else
				Flags &= ~LicenseFlags.HasExtendedFlags;

			// Same rule for profileFlags. The profile date, data and name below depend only on
			// profileFlags, not on Flags.
			if (profileFlags != 0)
			{
				Flags |= LicenseFlags.HasProfileFlags;
				length += 1;
			}
			else
				Flags &= ~LicenseFlags.HasProfileFlags;

			if ((profileFlags & ProfileFlags.HasProfileDate) != 0)
				length += 8;
			if ((profileFlags & ProfileFlags.HasProfileData) != 0)
				length += profileData.Length + 2;

			byte[] profileNameData = null;
			if ((profileFlags & ProfileFlags.HasProfileName) != 0)
			{
				byte[] profileNameStringData = Encoding.UTF8.GetBytes(profileName);
				byte[] profileNameLengthData = BitConverter.GetBytes((ushort)profileNameStringData.Length);

				profileNameData = new byte[profileNameStringData.Length + 2];
				profileNameLengthData.CopyTo(profileNameData, 0);
				profileNameStringData.CopyTo(profileNameData, 2);

				length += profileNameData.Length;
			}

			// Every size added above must be matched by a write below. Otherwise the buffer ends
			// up with trailing zero bytes or the copies run past its end.
			byte[] buffer = new byte[length];

			int pos = 0;

			// The flag word is written only after all the flag adjustments above, so it reflects
			// the extended and profile bits.
			byte[] data = BitConverter.GetBytes((uint)Flags);
			data.CopyTo(buffer, pos);
			pos += 4;

			if ((Flags & LicenseFlags.HasFeatures) != 0)
			{
				data = BitConverter.GetBytes((int)features);
				data.CopyTo(buffer, pos);
				pos += 4;
			}

			// Each date is stored as an 8-byte file time, which ToFileTime converts to UTC.
			if ((Flags & LicenseFlags.HasExpirationDate) != 0)
			{
				data = BitConverter.GetBytes(expirationDate.ToFileTime());
				data.CopyTo(buffer, pos);
				pos += 8;
			}
			if ((Flags & LicenseFlags.HasGeneratedDate) != 0)
			{
				data = BitConverter.GetBytes(generatedDate.ToFileTime());
				data.CopyTo(buffer, pos);
				pos += 8;
			}
			if ((Flags & LicenseFlags.HasUserData) != 0)
			{
				// User data has a 2-byte length prefix, matching the 2 bytes counted in the first
				// pass.
				data = BitConverter.GetBytes((short)userData.Length);
				data.CopyTo(buffer, pos);
				pos += 2;

				userData.CopyTo(buffer, pos);
				pos += userData.Length;
			}
			if ((Flags & LicenseFlags.HasActivationLimit) != 0)
			{
				data = BitConverter.GetBytes(ActivationLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasUsageDayLimit) != 0)
			{
				data = BitConverter.GetBytes(UsageDayLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasUniqueUsageDayLimit) != 0)
			{
				data = BitConverter.GetBytes(UniqueUsageDayLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasExecutionLimit) != 0)
			{
				data = BitConverter.GetBytes(ExecutionLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasInstanceLimit) != 0)
			{
				// Only the low 8 bits of InstanceLimit are stored.
				buffer[pos] = (byte)InstanceLimit;
				pos += 1;
			}
			if ((Flags & LicenseFlags.HasRuntimeLimit) != 0)
			{
				data = BitConverter.GetBytes(RuntimeLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasCumulativeRuntimeLimit) != 0)
			{
				data = BitConverter.GetBytes(CumulativeRuntimeLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasUserLimit) != 0)
			{
				data = BitConverter.GetBytes(UserLimit);
				data.CopyTo(buffer, pos);
				pos += 2;
			}
			if ((Flags & LicenseFlags.HasServiceUrl) != 0)
			{
				serviceUrlData.CopyTo(buffer, pos);
				pos += serviceUrlData.Length;
			}
			// The runtime code is written only when it exists and is non-empty.
			if ((Flags & LicenseFlags.HasRuntimeCode) != 0 && runtimeCode != null && runtimeCode.Length > 0)
			{
				runtimeCode.CopyTo(buffer, pos);
				pos += runtimeCode.Length;
			}
			if ((Flags & LicenseFlags.HasAssemblyIdentity) != 0)
			{
				assemblyData.CopyTo(buffer, pos);
				pos += assemblyData.Length;
			}
			if ((Flags & LicenseFlags.HasAllowedDomains) != 0)
			{
				allowedDomainsData.CopyTo(buffer, pos);
				pos += allowedDomainsData.Length;
			}
			if ((Flags & LicenseFlags.HasMachineCode) != 0)
			{
				buffer[pos] = (byte)machineCode.Length;
				pos += 1;

				machineCode.CopyTo(buffer, pos);
				pos += machineCode.Length;
			}
			if ((Flags & LicenseFlags.HasValidityPeriod) != 0)
			{
				// The validity period is stored as a TimeSpan tick count in 8 bytes.
				data = BitConverter.GetBytes(validityPeriod.Ticks);
				data.CopyTo(buffer, pos);
				pos += 8;
			}
			if ((Flags & LicenseFlags.HasExplicitRuntimeCode) != 0)
			{
				explicitRuntimeCodeData.CopyTo(buffer, pos);
				pos += explicitRuntimeCodeData.Length;
			}
			if ((Flags & LicenseFlags.HasLeaseTime) != 0)
			{
				data = BitConverter.GetBytes(leaseTime);
				data.CopyTo(buffer, pos);
				pos += 4;
			}
			if ((Flags & LicenseFlags.HasExtendedFlags) != 0)
			{
				buffer[pos] = (byte)extendedFlags;
				pos += 1;
			}
			if ((Flags & LicenseFlags.HasProfileFlags) != 0)
			{
				buffer[pos] = (byte)profileFlags;
				pos += 1;
			}

			if ((profileFlags & ProfileFlags.HasProfileDate) != 0)
			{
				data = BitConverter.GetBytes(profileDate.ToFileTime());
				data.CopyTo(buffer, pos);
				pos += 8;
			}

			if ((profileFlags & ProfileFlags.HasProfileData) != 0)
			{
				data = BitConverter.GetBytes((short)profileData.Length);
				data.CopyTo(buffer, pos);
				pos += 2;

				profileData.CopyTo(buffer, pos);
				pos += profileData.Length;
			}

			if ((profileFlags & ProfileFlags.HasProfileName) != 0)
			{
				profileNameData.CopyTo(buffer, pos);
				pos += profileNameData.Length;
			}

			return buffer;
		}
  	}
}
