using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Represents an error reported by the license service.
	/// </summary>
	public class LicenseServiceException : Exception
	{
		/// <summary>
		/// Constructs a LicenseServiceException.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public LicenseServiceException(string message) : base(message)
		{
		}
	}
}
