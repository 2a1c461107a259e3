using System;
using System.IO;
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
	/// The file stream that the license server file is written through.
	/// </summary>
	internal class EFS : FileStream
	{
		internal EFS(string path, FileMode mode, FileAccess access, FileShare share)
			: base(path, mode, access, share)
		{
		}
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
