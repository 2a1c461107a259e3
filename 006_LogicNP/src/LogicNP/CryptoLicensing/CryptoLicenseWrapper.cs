using System.ComponentModel;
using CC = Licensing;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Wraps CryptoLicense so that it can be exposed to COM. Internal use only.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CryptoLicenseWrapper : License
	{
		CryptoLicense _license;

		/// <summary>
		/// Initializes a new instance of the CryptoLicenseWrapper class.
		/// </summary>
		/// <param name="license">The CryptoLicense instance to be wrapped.</param>
		public CryptoLicenseWrapper(CryptoLicense license) { _license = license; }

        /// <summary>
        /// Gets the license code of the wrapped license.
        /// </summary>
        public override string LicenseKey { get { return _license.LicenseCode; } }

        /// <summary>
        /// Disposes the wrapped license.
        /// </summary>
        public override void Dispose() { _license.Dispose(); }

		/// <summary>
		/// Gets the CryptoLicense object being wrapped by this object.
		/// </summary>
		public CryptoLicense CryptoLicense { get { return _license; } }
	}
}
