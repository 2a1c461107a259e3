using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Base of every generator plugin.
	/// </summary>
	[ComVisible(false)]
	public class CryptoLicenseGeneratorPlugin
	{
		public CryptoLicenseGeneratorPlugin()
		{
		}

		/// <summary>
		/// The generator the plugin was made for (CryptoLicenseGenerator.CreatePlugin, LicenseItem).
		/// </summary>
		public CryptoLicenseGenerator Generator { get; internal set; }

		public virtual string GetName()
		{
			return GetType().Name;
		}

		/// <summary>
		/// Called when the project is saved; the plugin writes its settings under node.
		/// </summary>
		public virtual bool SaveSettings(XmlNode node)
		{
			return true;
		}

		/// <summary>
		/// Called when the project is opened; the plugin reads its settings from node.
		/// </summary>
		public virtual bool LoadSettings(XmlNode node)
		{
			return true;
		}

		/// <summary>
		/// Called after the generator has made its codes.
		/// </summary>
		public virtual void OnAfterGenerate()
		{
		}

		/// <summary>
		/// When true, a failure in OnAfterGenerate stops the generation; otherwise it is only a
		/// warning.
		/// </summary>
		public virtual bool IsCritical
		{
			get { return false; }
		}
	}

	/// <summary>
	/// A plugin with settings of its own, shown on the settings page.
	/// </summary>
	[ComVisible(false)]
	public class CryptoLicenseGeneratorSettingsPlugin : CryptoLicenseGeneratorPlugin
	{
		public bool IsEnabled { get; set; } = true;

		public virtual Control GetSettingsUI()
		{
			return null;
		}

		/// <summary>
		/// Writes IsEnabled; a plugin writes its own settings beside it.
		/// </summary>
		public override bool SaveSettings(XmlNode node)
		{
			((XmlElement)node).SetAttribute("IsEnabled", XmlConvert.ToString(IsEnabled));
			return base.SaveSettings(node);
		}

		public override bool LoadSettings(XmlNode node)
		{
			XmlAttribute enabled = node.Attributes["IsEnabled"];
			if (enabled != null)
				IsEnabled = XmlConvert.ToBoolean(enabled.Value);
			return base.LoadSettings(node);
		}
	}

	/// <summary>
	/// A plugin that supplies the user data of generated licenses.
	/// </summary>
	[ComVisible(false)]
	public class CryptoLicenseGeneratorUserDataPlugin : CryptoLicenseGeneratorPlugin
	{
		public virtual Control GetUserDataUI()
		{
			return null;
		}

		/// <summary>
		/// The user data for the next licenses; null leaves the generator's user data as it is.
		/// </summary>
		public virtual string GetUserData()
		{
			return null;
		}

		/// <summary>
		/// Takes in the user data of a license that was checked.
		/// </summary>
		public virtual void SetUserData(string userData)
		{
		}
	}

	/// <summary>
	/// Works with the customer database for a CryptoLicenseGeneratorDBWorkerPlugin.
	/// </summary>
	[ComVisible(false)]
	public class DBWorker
	{
	}
}
