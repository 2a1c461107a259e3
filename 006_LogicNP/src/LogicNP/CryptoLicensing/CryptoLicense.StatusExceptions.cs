using System;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using CC = Licensing;

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
		/// <summary>
		/// Returns a string listing each set status flag together with its exception message. Returns an empty string if no status flag is set.
		/// </summary>
		/// <returns>A string containing all status exceptions.</returns>
		public string GetAllStatusExceptionsAsString()
		{
			StringBuilder builder = new StringBuilder();

			for (int status = 1; status <= 67108864; status <<= 1)
			{
				if ((status & (int)(Status)) != 0)
				{
					if (builder.Length > 0) builder.Append(CC::StringTable.ReadString(6823));
					builder.Append(((LicenseStatus)status).ToString());
					builder.Append(CC::StringTable.ReadString(6828));

					Exception ex = GetStatusException((LicenseStatus)status);
					if (ex != null && !CC::CryptoUtil.IsNullOrEmpty(ex.Message))
					{
						builder.Append(ex.Message);
					}
					else
					{
						builder.Append(CC::StringTable.ReadString(6833));
					}
				}
			}

			return builder.ToString();
		}
	}
}
