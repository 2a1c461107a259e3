using System;
using System.IO;
using System.Text;
using Licensing;

namespace LogicNP.CryptoLicensing
{
	[System.Runtime.InteropServices.Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public partial class CryptoLicense
	{
		internal byte[] SerializeLicenseData()
		{
			byte[] userData = null;
			int dataLen = 4;

			if ((LicenseFeatureFlags & LicenseFlags.FeatureSet) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.FeatureSet;
				dataLen += 4;
			}
			if ((LicenseFeatureFlags & LicenseFlags.HardwareLocked) != 0 && (LicenseFeatureFlags & LicenseFlags.Setup) == 0)
			{
				LicenseFlags t = LicenseFeatureFlags;
				LicenseFeatureFlags &= (LicenseFlags.FeatureSet | LicenseFlags.HardwareBase | LicenseFlags.HardwareLocked
					| LicenseFlags.GeneratedTime | LicenseFlags.ExpiresAt | LicenseFlags.MachineCode
					| LicenseFlags.UserData | LicenseFlags.UsageLimit | LicenseFlags.DayLimit
					| LicenseFlags.InstanceLimit | LicenseFlags.ExecutionLimit | LicenseFlags.Reserved2
					| LicenseFlags.Edition | LicenseFlags.VersionLimit | LicenseFlags.CountLimit
					| LicenseFlags.UserLimit | LicenseFlags.Reserved3 | LicenseFlags.Reserved4
					| LicenseFlags.AssemblyInfo | LicenseFlags.Reserved5 | LicenseFlags.Reserved6
					| LicenseFlags.ReleaseDate | LicenseFlags.FeatureBytes | LicenseFlags.Reserved7
					| LicenseFlags.Reserved8 | LicenseFlags.FloatingLease | LicenseFlags.Setup
					| LicenseFlags.Reserved9 | LicenseFlags.LicenseId | LicenseFlags.SerialNumberCode
					| LicenseFlags.ExtendedFlags);
				LicenseFeatureFlags &= (LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.HardwareBase
					| LicenseFlags.GeneratedTime | LicenseFlags.ExpiresAt | LicenseFlags.MachineCode
					| LicenseFlags.UserData | LicenseFlags.UsageLimit | LicenseFlags.DayLimit
					| LicenseFlags.InstanceLimit | LicenseFlags.ExecutionLimit | LicenseFlags.Reserved2
					| LicenseFlags.Edition | LicenseFlags.VersionLimit | LicenseFlags.CountLimit
					| LicenseFlags.UserLimit | LicenseFlags.Reserved3 | LicenseFlags.Reserved4
					| LicenseFlags.AssemblyInfo | LicenseFlags.Reserved5 | LicenseFlags.Reserved6
					| LicenseFlags.ReleaseDate | LicenseFlags.FeatureBytes | LicenseFlags.Reserved7
					| LicenseFlags.Reserved8 | LicenseFlags.FloatingLease | LicenseFlags.Setup
					| LicenseFlags.Reserved9 | LicenseFlags.LicenseId | LicenseFlags.SerialNumberCode
					| LicenseFlags.ExtendedFlags);
				LicenseFeatureFlags |= LicenseFlags.HardwareBase;

				if (hardwareIDs == null)
				{
					byte[] hires = SerializeLicenseData();
					hardwareIDs = LicenseCrypto.ApplyCipher(privateKey, hires);
				}
				LicenseFeatureFlags = t | LicenseFlags.HardwareLocked;
				dataLen += hardwareIDs.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.GeneratedTime) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.GeneratedTime;
				dataLen += 8;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ExpiresAt) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.ExpiresAt;
				dataLen += 8;
			}
			if ((LicenseFeatureFlags & LicenseFlags.MachineCode) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.MachineCode;
				dataLen += MachineCodeBytes.Length + 2;
			}
			if (!LicenseUtilities.IsNullOrEmpty(UserDataText))
			{
				byte[] ub = Encoding.UTF8.GetBytes(UserDataText);
				byte[] ublen = null;
				if (ub.Length > (int)ushort.MaxValue)
				{
					ublen = BitConverter.GetBytes((uint)(ub.Length));
					extendedFlags |= ExtendedLicenseFlags.LargeUserDataLen;
				}
				else
				{
					ublen = BitConverter.GetBytes((ushort)(ub.Length));
					LicenseFeatureFlags |= LicenseFlags.UserData;
				}
				userData = new byte[ub.Length + ublen.Length];
				ublen.CopyTo(userData, 0);
				ub.CopyTo(userData, ublen.Length);
				dataLen += userData.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.UsageLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.UsageLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.InstanceLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.InstanceLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.DayLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.DayLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ExecutionLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.ExecutionLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.Edition) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.Edition;
				dataLen += 1;
			}
			if ((LicenseFeatureFlags & LicenseFlags.VersionLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.VersionLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.CountLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.CountLimit;
				dataLen += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.UserLimit) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.UserLimit;
				dataLen += 2;
			}
			byte[] assData = null;
			if ((LicenseFeatureFlags & LicenseFlags.AssemblyInfo) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.AssemblyInfo;
				assemblyCondition = AssemblyMatchFlags.None;
				if (assemblyInfo != null)
				{
					if (!LicenseUtilities.IsNullOrEmpty(assemblyInfo.Name))
					{
						assemblyCondition |= AssemblyMatchFlags.Name;
					}
					if (assemblyInfo.Version.Major < int.MaxValue && assemblyInfo.Version.Major >= 0)
					{
						assemblyCondition |= AssemblyMatchFlags.Major;
					}
					if (assemblyInfo.Version.Minor < int.MaxValue && assemblyInfo.Version.Minor >= 0)
					{
						assemblyCondition |= AssemblyMatchFlags.Minor;
					}
					if (assemblyInfo.Version.Build < int.MaxValue && assemblyInfo.Version.Build >= 0)
					{
						assemblyCondition |= AssemblyMatchFlags.Build;
					}
					if (assemblyInfo.Version.Revision < int.MaxValue && assemblyInfo.Version.Revision >= 0)
					{
						assemblyCondition |= AssemblyMatchFlags.Revision;
					}
					if (!LicenseUtilities.IsNullOrEmpty(assemblyInfo.GetPublicKeyToken()))
					{
						assemblyCondition |= AssemblyMatchFlags.PublicKeyToken;
					}
				}
				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8);
				bw.Write((byte)assemblyCondition);
				if ((assemblyCondition & AssemblyMatchFlags.Name) != 0)
				{
					bw.Write(assemblyInfo.Name);
				}
				if ((assemblyCondition & AssemblyMatchFlags.Major) != 0)
				{
					bw.Write(assemblyInfo.Version.Major);
				}
				if ((assemblyCondition & AssemblyMatchFlags.Minor) != 0)
				{
					bw.Write(assemblyInfo.Version.Minor);
				}
				if ((assemblyCondition & AssemblyMatchFlags.Build) != 0)
				{
					bw.Write(assemblyInfo.Version.Build);
				}
				if ((assemblyCondition & AssemblyMatchFlags.Revision) != 0)
				{
					bw.Write(assemblyInfo.Version.Revision);
				}
				if ((assemblyCondition & AssemblyMatchFlags.PublicKeyToken) != 0)
				{
					byte[] tk = assemblyInfo.GetPublicKeyToken();
					if (tk == null)
					{
						tk = new byte[0];
					}
					bw.Write(tk);
				}
				assData = ms.ToArray();
				dataLen += assData.Length;
				bw.Close();
			}
			byte[] s5 = null;
			if ((LicenseFeatureFlags & LicenseFlags.ReleaseDate) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.ReleaseDate;
				byte[] s3 = Encoding.UTF8.GetBytes(releaseDate);
				byte[] s4 = BitConverter.GetBytes((ushort)(s3.Length));
				s5 = new byte[s3.Length + 2];
				s4.CopyTo(s5, 0);
				s3.CopyTo(s5, 2);
				dataLen += s5.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.FeatureBytes) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.FeatureBytes;
				dataLen += FeatureBytes.Length + 1;
			}
			if ((LicenseFeatureFlags & LicenseFlags.FloatingLease) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.FloatingLease;
				dataLen += 8;
			}
			byte[] setupData = null;
			if ((LicenseFeatureFlags & LicenseFlags.Setup) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.Setup;
				byte[] s6 = Encoding.UTF8.GetBytes(setup);
				byte[] s7 = BitConverter.GetBytes((ushort)(s6.Length));
				setupData = new byte[s6.Length + 2];
				s7.CopyTo(setupData, 0);
				s6.CopyTo(setupData, 2);
				dataLen += setupData.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.LicenseId) != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.LicenseId;
				dataLen += 4;
			}
			if (serialNumberCode != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.SerialNumberCode;
				dataLen += 1;
			}
			else
			{
				LicenseFeatureFlags &= (LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.HardwareBase
					| LicenseFlags.HardwareLocked | LicenseFlags.GeneratedTime | LicenseFlags.ExpiresAt
					| LicenseFlags.MachineCode | LicenseFlags.UserData | LicenseFlags.UsageLimit
					| LicenseFlags.DayLimit | LicenseFlags.InstanceLimit | LicenseFlags.ExecutionLimit
					| LicenseFlags.Reserved2 | LicenseFlags.Edition | LicenseFlags.VersionLimit
					| LicenseFlags.CountLimit | LicenseFlags.UserLimit | LicenseFlags.Reserved3
					| LicenseFlags.Reserved4 | LicenseFlags.AssemblyInfo | LicenseFlags.Reserved5
					| LicenseFlags.Reserved6 | LicenseFlags.ReleaseDate | LicenseFlags.FeatureBytes
					| LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.FloatingLease
					| LicenseFlags.Setup | LicenseFlags.Reserved9 | LicenseFlags.LicenseId
					| LicenseFlags.ExtendedFlags);
			}
			if (extendedFlags != 0)
			{
				LicenseFeatureFlags |= LicenseFlags.ExtendedFlags;
				dataLen += 1;
			}
			else
			{
				LicenseFeatureFlags &= (LicenseFlags.FeatureSet | LicenseFlags.Reserved1 | LicenseFlags.HardwareBase
					| LicenseFlags.HardwareLocked | LicenseFlags.GeneratedTime | LicenseFlags.ExpiresAt
					| LicenseFlags.MachineCode | LicenseFlags.UserData | LicenseFlags.UsageLimit
					| LicenseFlags.DayLimit | LicenseFlags.InstanceLimit | LicenseFlags.ExecutionLimit
					| LicenseFlags.Reserved2 | LicenseFlags.Edition | LicenseFlags.VersionLimit
					| LicenseFlags.CountLimit | LicenseFlags.UserLimit | LicenseFlags.Reserved3
					| LicenseFlags.Reserved4 | LicenseFlags.AssemblyInfo | LicenseFlags.Reserved5
					| LicenseFlags.Reserved6 | LicenseFlags.ReleaseDate | LicenseFlags.FeatureBytes
					| LicenseFlags.Reserved7 | LicenseFlags.Reserved8 | LicenseFlags.FloatingLease
					| LicenseFlags.Setup | LicenseFlags.Reserved9 | LicenseFlags.LicenseId
					| LicenseFlags.SerialNumberCode);
			}
			if ((extendedFlags & ExtendedLicenseFlags.RefreshTime) != 0)
			{
				dataLen += 8;
			}
			if ((extendedFlags & ExtendedLicenseFlags.StoredDataPassword) != 0)
			{
				dataLen += storedDataPassword.Length + 2;
			}
			byte[] stData = null;
			if ((extendedFlags & ExtendedLicenseFlags.StoredData) != 0)
			{
				byte[] st = Encoding.UTF8.GetBytes(storedDataObject);
				byte[] st2 = BitConverter.GetBytes((ushort)(st.Length));
				stData = new byte[st.Length + 2];
				st2.CopyTo(stData, 0);
				st.CopyTo(stData, 2);
				dataLen += stData.Length;
			}

			byte[] buf = new byte[dataLen];
			int n = 0;

			BitConverter.GetBytes((uint)LicenseFeatureFlags).CopyTo(buf, n);
			n += 4;
			if ((LicenseFeatureFlags & LicenseFlags.FeatureSet) != 0)
			{
				BitConverter.GetBytes((int)(FeatureSet)).CopyTo(buf, n);
				n += 4;
			}
			if ((LicenseFeatureFlags & LicenseFlags.GeneratedTime) != 0)
			{
				BitConverter.GetBytes(GeneratedTime.ToFileTime()).CopyTo(buf, n);
				n += 8;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ExpiresAt) != 0)
			{
				BitConverter.GetBytes(ExpiresAt.ToFileTime()).CopyTo(buf, n);
				n += 8;
			}
			if ((LicenseFeatureFlags & LicenseFlags.MachineCode) != 0)
			{
				BitConverter.GetBytes((short)(MachineCodeBytes.Length)).CopyTo(buf, n);
				n += 2;
				MachineCodeBytes.CopyTo(buf, n);
				n += MachineCodeBytes.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.UsageLimit) != 0)
			{
				BitConverter.GetBytes(usageLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.DayLimit) != 0)
			{
				BitConverter.GetBytes(dayLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.InstanceLimit) != 0)
			{
				BitConverter.GetBytes(instanceLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ExecutionLimit) != 0)
			{
				BitConverter.GetBytes(executionLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.Edition) != 0)
			{
				buf[n] = (byte)edition;
				n += 1;
			}
			if ((LicenseFeatureFlags & LicenseFlags.VersionLimit) != 0)
			{
				BitConverter.GetBytes(versionLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.CountLimit) != 0)
			{
				BitConverter.GetBytes(countLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.UserLimit) != 0)
			{
				BitConverter.GetBytes(userLimit).CopyTo(buf, n);
				n += 2;
			}
			if ((LicenseFeatureFlags & LicenseFlags.UserData) != 0)
			{
				userData.CopyTo(buf, n);
				n += userData.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.HardwareLocked) != 0 && hardwareIDs != null && hardwareIDs.Length != 0)
			{
				hardwareIDs.CopyTo(buf, n);
				n += hardwareIDs.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.AssemblyInfo) != 0)
			{
				assData.CopyTo(buf, n);
				n += assData.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ReleaseDate) != 0)
			{
				s5.CopyTo(buf, n);
				n += s5.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.FeatureBytes) != 0)
			{
				buf[n] = (byte)FeatureBytes.Length;
				n += 1;
				FeatureBytes.CopyTo(buf, n);
				n += FeatureBytes.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.FloatingLease) != 0)
			{
				BitConverter.GetBytes(FloatingLease.Ticks).CopyTo(buf, n);
				n += 8;
			}
			if ((LicenseFeatureFlags & LicenseFlags.Setup) != 0)
			{
				setupData.CopyTo(buf, n);
				n += setupData.Length;
			}
			if ((LicenseFeatureFlags & LicenseFlags.LicenseId) != 0)
			{
				BitConverter.GetBytes(licenseId).CopyTo(buf, n);
				n += 4;
			}
			if ((LicenseFeatureFlags & LicenseFlags.SerialNumberCode) != 0)
			{
				buf[n] = (byte)serialNumberCode;
				n += 1;
			}
			if ((LicenseFeatureFlags & LicenseFlags.ExtendedFlags) != 0)
			{
				buf[n] = (byte)extendedFlags;
				n += 1;
			}
			if ((extendedFlags & ExtendedLicenseFlags.RefreshTime) != 0)
			{
				BitConverter.GetBytes(dlRefreshTime.ToFileTime()).CopyTo(buf, n);
				n += 8;
			}
			if ((extendedFlags & ExtendedLicenseFlags.StoredDataPassword) != 0)
			{
				BitConverter.GetBytes((short)(storedDataPassword.Length)).CopyTo(buf, n);
				n += 2;
				storedDataPassword.CopyTo(buf, n);
				n += storedDataPassword.Length;
			}
			if ((extendedFlags & ExtendedLicenseFlags.StoredData) != 0)
			{
				stData.CopyTo(buf, n);
				n += stData.Length;
			}
			if ((extendedFlags & ExtendedLicenseFlags.LargeUserDataLen) != 0)
			{
				userData.CopyTo(buf, n);
				n += userData.Length;
			}

			return buf;
		}
	}
}
