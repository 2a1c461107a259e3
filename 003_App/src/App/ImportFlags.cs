using System;
using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// The pages and options of ImportForm.
	/// </summary>
	[Flags]
	internal enum ImportFlags
	{
		KeyFilePage = 1,
		TransferPage = 2,
		AutoSelectPage = 4,
		ShowInTaskbar = 8,
		FullAccess = 16,
	}

	/// <summary>
	/// The license service's own licenses, which LicenseGeneratorForm2 generates.
	/// </summary>
	internal class LicensedComponent
	{
	}

	internal static class GeneratorSettings
	{
		/// <summary>
		/// Takes the license fields just set as the generator's settings for licenses of type T:
		/// the generator writes its own fields into each code, so this reports them as changed.
		/// </summary>
		internal static void UpdateSettings<T>(this CryptoLicenseGenerator generator)
		{
			generator.NotifySettingsChanged();
		}
	}
}
