using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// The choices for a license service made from the service templates.
	/// </summary>
	[ComVisible(false)]
	public class LicenseServiceSettings
	{
		public LicenseServiceType Type;
		public LicenseServiceLanguage Language;
		public string TemplateFolder;
		public string OutputFolder;
		public string ConfigUserName;
		public string ConfigPassword;
		public string ListenToAddress;
		public string HostMachineCode;
		public string LicenseCode;
		public string ServiceName;
		public string ServiceDisplayName;
		public string ServiceDescription;
		public string AppText;
		public string AppIcon;
		public bool StartMinimized;
	}

	public enum LicenseServiceType
	{
		ServerHosted,
		CustomerDeployed,
	}

	public enum LicenseServiceLanguage
	{
		CS,
		VB,
	}
}
