/*
 * Builds a runtime license code: a license with the Custom flag returns its ProductCode, one with
 * activation data has its serialized form encoded with that data, and any other case or any
 * exception yields an empty string.
 */
using System;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
		public string GetRunTimeLicenseCode()
		{
			bool bf = CheckSignature();
			try
			{
				if ((Features & LicenseFlags.Custom) != 0)
				{
					return ProductCode;
				}
				else
				{
					// Features is changed temporarily to build the code, and the finally block
					// restores it.
					LicenseFlags oldLicenseType = Features;
					try
					{
						if (ActivationData != null)
						{
							// Clears every bit not in this list.
							Features &= LicenseFlags.StandardA | LicenseFlags.Standard | LicenseFlags.StandardUp | LicenseFlags.StandardUpPlus | LicenseFlags.Pro | LicenseFlags.ProPlus | LicenseFlags.ProEval | LicenseFlags.ProEvalPlus | LicenseFlags.Trial | LicenseFlags.Student | LicenseFlags.Educational | LicenseFlags.StudentS | LicenseFlags.EducationalS | LicenseFlags.StandardPlus | LicenseFlags.StandardAplus | LicenseFlags.Basic | LicenseFlags.BasicPlus | LicenseFlags.BasicA | LicenseFlags.BasicAplus | LicenseFlags.ProP | LicenseFlags.Nano | LicenseFlags.NanoPlus | LicenseFlags.Single | LicenseFlags.SinglePlus | LicenseFlags.SingleTime | LicenseFlags.Custom | LicenseFlags.SingleTimePlus | LicenseFlags.Site | LicenseFlags.SitePlus | LicenseFlags.Enterprise;
							Features |= LicenseFlags.Standard;
							byte[] runtimeBytes = SerializeLicense();
							byte[] licenseTypeBytes = BitConverter.GetBytes((int)Features);
							// Overwrites the first four bytes of the serialized license with the
							// adjusted flags, in machine byte order.
							licenseTypeBytes.CopyTo(runtimeBytes, 0);

							// A 64 key length selects Encode32 with 4; any other length selects
							// RawEncode.
							if (HashProvider.GetKeyLength(KeyBytes) == 64)
								return HashProvider.Encode32(runtimeBytes, ActivationData, 4, false);
							else
								return HashProvider.RawEncode(runtimeBytes, ActivationData);
						}
					}
					finally
					{
						Features = oldLicenseType;
					}
				}
			}
			catch
			{
			}

			return string.Empty;
		}
	}
}
