using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// The license that LicenseGeneratorForm validates: a CryptoLicense set up from the form's
	/// generator.
	/// </summary>
	internal class LicenseValidator : CryptoLicense
	{
		internal LicenseValidator(LicenseGeneratorForm owner)
		{
		}

		/// <summary>
		/// The license code held after validation, which activation may have replaced.
		/// </summary>
		internal string ResolvedCode
		{
			get { return LicenseCode; }
		}

		/// <summary>
		/// While the program runs as the evaluation edition, each validation result carries its
		/// notice.
		/// </summary>
		internal bool HasNotice
		{
			get { return LicenseGeneratorForm.IsEvaluation; }
		}
	}
}
