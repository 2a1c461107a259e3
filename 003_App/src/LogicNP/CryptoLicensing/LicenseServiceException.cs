using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Exception that holds only a message and passes it to the base Exception.
	/// </summary>
	public class LicenseServiceException : Exception
	{
		public LicenseServiceException(string message) : base(message)	{}
	}
}
