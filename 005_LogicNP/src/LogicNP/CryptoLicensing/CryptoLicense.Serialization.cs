/*
 * Serializes a license's settings into one flat byte array in two passes over the same feature
 * bits. The first pass adds up the size of each optional field and pre-encodes the variable-length
 * ones. The second pass copies them into an array of exactly that size. The leading four bytes
 * hold the feature bits, so a reader learns from them which fields follow. When FlagC is set
 * without FlagV, the method calls itself on a reduced flag set and embeds that inner result,
 * encrypted, as a nested blob.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;

using App.Support;
#endregion

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
#region Internal Methods
		/// <summary>
		/// Returns the serialized license and, as side effects, may rewrite features (FlagY and
		/// FlagZ follow ServiceLevelValue and StatusFlags) and fill licenseBlob and Provider. The
		/// fill pass's order, not the sizing pass's order, fixes the byte layout. A new field must
		/// be added to both passes, at the matching place in the fill order.
		/// </summary>
		internal byte [] BuildLicenseData()
		{
			// Clearing a bit is done by masking with this set, so the mask also drops any bit of
			// features outside it.
			const LicenseFlags allFlags = LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime | LicenseFlags.FlagC |
				LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH |
				LicenseFlags.FlagI | LicenseFlags.FlagJ | LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
				LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation |
				LicenseFlags.EnableTamperChecking | LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection |
				LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT | LicenseFlags.FlagU |
				LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY | LicenseFlags.FlagZ;

			// Variable-length fields are encoded once here and reused in the fill pass, so both
			// passes count exactly the same bytes.
			byte [] dataPayloadBS = null;

			// calculate license length
			int licenseLength = 4;
			// Worked size: with only FlagA and FlagD set and ServiceLevelValue and StatusFlags
			// both zero, the total is 4 + 4 + 8 = 16 bytes.
			if( (features & LicenseFlags.FlagA) != 0 )
			{
				features |= LicenseFlags.FlagA;
				licenseLength += 4;
			}
			if( (features & LicenseFlags.FlagC) != 0 && (features & LicenseFlags.FlagV) == 0 )
			{
				// The inner license is built from this same object with FlagB and FlagC cleared
				// and ValidAtRunTime set. Clearing FlagC is what keeps the recursive call from
				// entering this branch again.
				LicenseFlags savedFeatures = features;
				features &= allFlags & ~LicenseFlags.FlagB;
				features &= allFlags & ~LicenseFlags.FlagC;
				features |= LicenseFlags.ValidAtRunTime;
				// An existing licenseBlob is reused, so the inner data is built and encrypted once
				// and later calls embed the same blob.
				if( licenseBlob == null )
				{
					byte [] blobData = BuildLicenseData();
					licenseBlob = LicenseCrypto.Encrypt( publicKeyData, blobData );
				}
				// Restores the outer flags, discarding every edit the inner call made to features,
				// FlagY and FlagZ included.
				features = savedFeatures | LicenseFlags.FlagC;
				licenseLength += licenseBlob.Length;
			}
			if( (features & LicenseFlags.FlagD) != 0 )
			{
				features |= LicenseFlags.FlagD;
				licenseLength += 8;
			}
			if( (features & LicenseFlags.FlagE) != 0 )
			{
				features |= LicenseFlags.FlagE;
				licenseLength += 8;
			}
			if( (features & LicenseFlags.FlagF) != 0 )
			{
				features |= LicenseFlags.FlagF;
				// Machine code is written as a 16-bit length followed by the bytes, hence the
				// extra two.
				licenseLength += MachineCodeBytes.Length + 2;
			}
			if( (features & LicenseFlags.FlagG) != 0 )
			{
				features |= LicenseFlags.FlagG;
				// Text fields are a 2-byte length followed by the UTF-8 bytes. On a little-endian
				// machine "abc" becomes 03 00 61 62 63, five bytes. The length is cast to ushort,
				// so only text under 65536 bytes fits the prefix.
				byte [] textBS = Encoding.UTF8.GetBytes( DataPayload );
				byte [] lengthBS = BitConverter.GetBytes( (ushort)textBS.Length );
				dataPayloadBS = new byte [textBS.Length + 2];
				lengthBS.CopyTo( dataPayloadBS, 0 );
				textBS.CopyTo( dataPayloadBS, 2 );
				licenseLength += dataPayloadBS.Length;
			}
			// These counters each get two bytes, so the fields written for them later must be
			// 16-bit values.
			if( (features & LicenseFlags.FlagH) != 0 )
			{
				features |= LicenseFlags.FlagH;
				licenseLength += 2;
			}
			if( (features & LicenseFlags.FlagJ) != 0 )
			{
				features |= LicenseFlags.FlagJ;
				licenseLength += 2;
			}
			if( (features & LicenseFlags.FlagI) != 0 )
			{
				features |= LicenseFlags.FlagI;
				licenseLength += 2;
			}
			if( (features & LicenseFlags.FlagK) != 0 )
			{
				features |= LicenseFlags.FlagK;
				licenseLength += 2;
			}
			// InstanceLimit is stored as a single byte.
			if( (features & LicenseFlags.FlagL) != 0 )
			{
				features |= LicenseFlags.FlagL;
				licenseLength ++;
			}
			if( (features & LicenseFlags.FlagM) != 0 )
			{
				features |= LicenseFlags.FlagM;
				licenseLength += 2;
			}
			if( (features & LicenseFlags.FlagN) != 0 )
			{
				features |= LicenseFlags.FlagN;
				licenseLength += 2;
			}
			if( (features & LicenseFlags.FlagO) != 0 )
			{
				features |= LicenseFlags.FlagO;
				licenseLength += 2;
			}
			byte [] assemblyInfoBS = null;
			if( (features & LicenseFlags.FlagP) != 0 )
			{
				features |= LicenseFlags.FlagP;
				// Provider is rebuilt on every call to record which assembly-name parts are
				// present. It stays None when ProductAssemblyName is null, and then only the flag
				// byte is written.
				Provider = AssemblyNameFlags.None;
				if( ProductAssemblyName != null )
				{
					if( !StringUtil.IsNullOrEmpty( ProductAssemblyName.Name ) )
						Provider |= AssemblyNameFlags.Name;
					// A version part counts only when it is from 0 to int.MaxValue - 1.
					// System.Version reports unset Build and Revision as -1, which leaves them
					// out.
					if( ProductAssemblyName.Version.Major < int.MaxValue && ProductAssemblyName.Version.Major >= 0 )
						Provider |= AssemblyNameFlags.Major;
					if( ProductAssemblyName.Version.Minor < int.MaxValue && ProductAssemblyName.Version.Minor >= 0 )
						Provider |= AssemblyNameFlags.Minor;
					if( ProductAssemblyName.Version.Build < int.MaxValue && ProductAssemblyName.Version.Build >= 0 )
						Provider |= AssemblyNameFlags.Build;
					if( ProductAssemblyName.Version.Revision < int.MaxValue && ProductAssemblyName.Version.Revision >= 0 )
						Provider |= AssemblyNameFlags.Revision;
					if( !StringUtil.IsNullOrEmpty( (Array)ProductAssemblyName.GetPublicKeyToken() ) )
						Provider |= AssemblyNameFlags.PublicKeyToken;
				}
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter( stream, Encoding.UTF8 );
				// Layout: one flag byte, then the name as a BinaryWriter string (7-bit encoded
				// length plus UTF-8), each version part as 4 bytes, and the token raw with no
				// length. Example: name "App" with version 1.2 gives 1 + 1 + 3 + 4 + 4 = 13 bytes.
				writer.Write( (byte)(int)Provider );
				if( (Provider & AssemblyNameFlags.Name) != 0 )
					writer.Write( ProductAssemblyName.Name );
				if( (Provider & AssemblyNameFlags.Major) != 0 )
					writer.Write( ProductAssemblyName.Version.Major );
				if( (Provider & AssemblyNameFlags.Minor) != 0 )
					writer.Write( ProductAssemblyName.Version.Minor );
				if( (Provider & AssemblyNameFlags.Build) != 0 )
					writer.Write( ProductAssemblyName.Version.Build );
				if( (Provider & AssemblyNameFlags.Revision) != 0 )
					writer.Write( ProductAssemblyName.Version.Revision );
				if( (Provider & AssemblyNameFlags.PublicKeyToken) != 0 )
				{
					byte [] token = ProductAssemblyName.GetPublicKeyToken();
					if( token == null )
						token = new byte [0];
					writer.Write( token );
				}
				assemblyInfoBS = stream.ToArray();
				licenseLength += assemblyInfoBS.Length;
				writer.Close();
			}
			byte [] allowedDomainsBS = null;
			if( (features & LicenseFlags.FlagR) != 0 )
			{
				features |= LicenseFlags.FlagR;
				byte [] textBS = Encoding.UTF8.GetBytes( allowedDomains );
				byte [] lengthBS = BitConverter.GetBytes( (ushort)textBS.Length );
				allowedDomainsBS = new byte [textBS.Length + 2];
				lengthBS.CopyTo( allowedDomainsBS, 0 );
				textBS.CopyTo( allowedDomainsBS, 2 );
				licenseLength += allowedDomainsBS.Length;
			}
			// EncryptedPayload gets a one-byte length prefix, so the reader can recover its length
			// only up to 255 bytes.
			if( (features & LicenseFlags.SignatureInvalid2) != 0 )
			{
				features |= LicenseFlags.SignatureInvalid2;
				licenseLength += EncryptedPayload.Length + 1;
			}
			if( (features & LicenseFlags.FlagU) != 0 )
			{
				features |= LicenseFlags.FlagU;
				licenseLength += 8;
			}
			byte [] runTimeCodeBS = null;
			if( (features & LicenseFlags.FlagV) != 0 )
			{
				features |= LicenseFlags.FlagV;
				byte [] textBS = Encoding.UTF8.GetBytes( cachedRunTimeCode );
				byte [] lengthBS = BitConverter.GetBytes( (ushort)textBS.Length );
				runTimeCodeBS = new byte [textBS.Length + 2];
				lengthBS.CopyTo( runTimeCodeBS, 0 );
				textBS.CopyTo( runTimeCodeBS, 2 );
				licenseLength += runTimeCodeBS.Length;
			}
			if( (features & LicenseFlags.FlagX) != 0 )
			{
				features |= LicenseFlags.FlagX;
				licenseLength += 4;
			}
			// FlagY and FlagZ are not set by the caller: each follows whether ServiceLevelValue or
			// StatusFlags is non-zero, and each adds one byte.
			if( (int)ServiceLevelValue != 0 )
			{
				features |= LicenseFlags.FlagY;
				licenseLength ++;
			}
			else
				features &= allFlags & ~LicenseFlags.FlagY;
			if( (int)StatusFlags != 0 )
			{
				features |= LicenseFlags.FlagZ;
				licenseLength ++;
			}
			else
				features &= allFlags & ~LicenseFlags.FlagZ;
			// These two extra fields are keyed on StatusFlags bits rather than on features. Any
			// set bit makes StatusFlags non-zero, so FlagZ and its status byte come before them.
			if( (StatusFlags & ExtraFieldFlags.LeaseExpiry) != 0 )
				licenseLength += 8;
			if( (StatusFlags & ExtraFieldFlags.LicenseServerMachineCode) != 0 )
				licenseLength += LicenseServerMachineCodeBytes.Length + 2;

			// fill the license bytes
			byte [] licenseBytes = new byte [licenseLength];
			// Fill pass: nextByteIndex advances by what the sizing pass reserved, and it ends
			// equal to licenseLength when the two passes agree.
			int nextByteIndex = 0;
			// Feature bits go first as a 4-byte uint in the platform's byte order, as BitConverter
			// uses the machine's endianness.
			byte [] bs = BitConverter.GetBytes( (uint)features );
			bs.CopyTo( licenseBytes, nextByteIndex );
			nextByteIndex += 4;
			if( (features & LicenseFlags.FlagA) != 0 )
			{
				bs = BitConverter.GetBytes( (int)FeatureSet );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 4;
			}
			if( (features & LicenseFlags.FlagD) != 0 )
			{
				// Dates are stored as 8-byte file times from ToFileTime, which converts local time
				// to UTC first.
				bs = BitConverter.GetBytes( GeneratedTime.ToFileTime() );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 8;
			}
			if( (features & LicenseFlags.FlagE) != 0 )
			{
				bs = BitConverter.GetBytes( ExpiryDate.ToFileTime() );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 8;
			}
			if( (features & LicenseFlags.FlagF) != 0 )
			{
				bs = BitConverter.GetBytes( (short)MachineCodeBytes.Length );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
				MachineCodeBytes.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += MachineCodeBytes.Length;
			}
			if( (features & LicenseFlags.FlagH) != 0 )
			{
				bs = BitConverter.GetBytes( RuntimeUnitsLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagI) != 0 )
			{
				bs = BitConverter.GetBytes( TrialDaysLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagJ) != 0 )
			{
				bs = BitConverter.GetBytes( GracePeriodLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagK) != 0 )
			{
				bs = BitConverter.GetBytes( ReleaseLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagL) != 0 )
			{
				licenseBytes[nextByteIndex] = (byte)InstanceLimit;
				nextByteIndex ++;
			}
			if( (features & LicenseFlags.FlagM) != 0 )
			{
				bs = BitConverter.GetBytes( RuntimeLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagN) != 0 )
			{
				bs = BitConverter.GetBytes( CumulativeRuntimeLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			if( (features & LicenseFlags.FlagO) != 0 )
			{
				bs = BitConverter.GetBytes( UserCountLimit );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
			}
			// Variable-length parts follow the fixed-size fields and are copied from the arrays
			// pre-encoded in the sizing pass.
			if( (features & LicenseFlags.FlagG) != 0 )
			{
				dataPayloadBS.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += dataPayloadBS.Length;
			}
			// An absent or empty blob writes nothing at this point.
			if( (features & LicenseFlags.FlagC) != 0 && licenseBlob != null && licenseBlob.Length > 0 )
			{
				licenseBlob.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += licenseBlob.Length;
			}
			if( (features & LicenseFlags.FlagP) != 0 )
			{
				assemblyInfoBS.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += assemblyInfoBS.Length;
			}
			if( (features & LicenseFlags.FlagR) != 0 )
			{
				allowedDomainsBS.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += allowedDomainsBS.Length;
			}
			if( (features & LicenseFlags.SignatureInvalid2) != 0 )
			{
				// Only the low byte of the length is stored, matching the single byte reserved for
				// it.
				licenseBytes[nextByteIndex] = (byte)EncryptedPayload.Length;
				nextByteIndex ++;
				EncryptedPayload.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += EncryptedPayload.Length;
			}
			if( (features & LicenseFlags.FlagU) != 0 )
			{
				// LeaseSpan is stored as its 8-byte tick count.
				bs = BitConverter.GetBytes( LeaseSpan.Ticks );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 8;
			}
			if( (features & LicenseFlags.FlagV) != 0 )
			{
				runTimeCodeBS.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += runTimeCodeBS.Length;
			}
			if( (features & LicenseFlags.FlagX) != 0 )
			{
				bs = BitConverter.GetBytes( HeartBeatMinutes );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 4;
			}
			if( (features & LicenseFlags.FlagY) != 0 )
			{
				// Only the low 8 bits of ServiceLevelValue and StatusFlags are kept.
				licenseBytes[nextByteIndex] = (byte)(int)ServiceLevelValue;
				nextByteIndex ++;
			}
			if( (features & LicenseFlags.FlagZ) != 0 )
			{
				licenseBytes[nextByteIndex] = (byte)(int)StatusFlags;
				nextByteIndex ++;
			}
			if( (StatusFlags & ExtraFieldFlags.LeaseExpiry) != 0 )
			{
				bs = BitConverter.GetBytes( leaseExpiry.ToFileTime() );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 8;
			}
			if( (StatusFlags & ExtraFieldFlags.LicenseServerMachineCode) != 0 )
			{
				// The server machine code uses the same 2-byte length prefix as the machine code
				// field.
				bs = BitConverter.GetBytes( (short)LicenseServerMachineCodeBytes.Length );
				bs.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += 2;
				LicenseServerMachineCodeBytes.CopyTo( licenseBytes, nextByteIndex );
				nextByteIndex += LicenseServerMachineCodeBytes.Length;
			}
			// The array is exactly licenseLength bytes with no padding. Apart from the nested
			// blob, nothing in this method encrypts or signs the data.
			return licenseBytes;
		}
#endregion
	}
}
