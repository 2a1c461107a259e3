/*
 * Holds internal compile-time string constants for the assembly: a build number, help and settings
 * file names, a registry key path and value name, a project file extension and type name, a
 * product title, and several web page addresses.
 */
namespace App
{
	internal class ProductConstants
	{
		internal const string BuildNumber = "180908";
		internal const string HelpFileName = "CryptoLicensing.chm";
		/// <summary>
		/// The doubled backslashes are C# escapes, so the stored path uses single backslash
		/// separators.
		/// </summary>
		internal const string RegistryKeyPath = "Software\\LogicNPSoftware\\CryptoLicensingNet92";
		internal const string OrderPageUrl = "http://www.vendor.example/cryptolicensing/order_net.htm";
		internal const string ProductTitle = "CryptoLicensing for .Net v2018";
		internal const string ProductPageUrl = "http://www.vendor.example/cryptolicensing/cryptolicensing_net.htm";
		internal const string DemoPageUrl = "http://www.vendor.example/cryptolicensing/demo/basic_net.htm";
		/// <summary>
		/// Includes the leading dot, the same form that Path.GetExtension returns.
		/// </summary>
		internal const string ProjectFileExtension = ".netlicproj";
		internal const string ProjectFileType = "CryptoLicensing.ProjectFile.Net";
		internal const string InstallDirValueName = "InstallDir";
		internal const string SupportPageUrl = "http://www.vendor.example/support.htm";
		internal const string SettingsFileName = "CryptoLicensing.settings";
	}	// ProductConstants
}	// App
