using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Windows.Forms;
using System.Net;
using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// Represents a plugin for sending HTTP POST requests to your customized License Generator Page located on your Web Server.
	/// </summary>
	internal class ActivationSettingsPlugin : CryptoLicenseGeneratorSettingsPlugin
	{
		private LicenseSettingsPanel settingsPanel;

		internal string[] paramNames;

		internal string[] paramValues;

		internal string[] entries = new string[0];

		internal string url = String.Empty;

		/// <summary>
		/// Initializes a new instance of the ActivationSettingsPlugin class.
		/// </summary>
		public ActivationSettingsPlugin()
			: base()
		{
			IsEnabled = false;
		}

		/// <summary>
		/// Returns the name of the plugin.
		/// </summary>
		/// <returns>The name of the plugin. This name will appear in the Plugins collection page of the Licensing Utility.</returns>
		public override string GetName()
		{
			return ("Http");
		}

		/// <summary>
		/// Returns the visual component (UserControl) of the plugin.
		/// This component will be placed in the right side of the Plugins collection page of the Licensing Utility.
		/// This component will be automatically resized to fit the entire width and height of the right side region of the Plugins Page.
		/// </summary>
		/// <returns>The visual component (UserControl) of the plugin. This component will be placed in the right side of the Plugins collection page of the Licensing Utility.</returns>
		public override Control GetSettingsUI()
		{
			if (settingsPanel == null)
			{
				settingsPanel = new LicenseSettingsPanel();
				settingsPanel.Settings = this;
			}
			return (settingsPanel);
		}

		/// <summary>
		/// Called when the end-user saves a project file.
		/// </summary>
		public override bool SaveSettings(XmlNode node)
		{
			Helpers.SetAttribute(node, "Url", url);
			for (int i = 0; i < entries.Length; i++)
			{
				XmlNode itemNode = Helpers.AddElement(node, "Item");
				Helpers.SetAttribute(itemNode, "Value", entries[i]);
			}

			return base.SaveSettings(node);
		}

		/// <summary>
		/// Called when the end-user opens a project file.
		/// </summary>
		public override bool LoadSettings(XmlNode node)
		{
			url = Helpers.GetAttribute(node, "Url", String.Empty);
			List<string> sl = new List<string>();
			// Every child node is read as an entry, whatever its name; a missing Value attribute
			// yields an empty entry.
			foreach (XmlNode nd in node.ChildNodes)
			{
				sl.Add(Helpers.GetAttribute(nd, "Value", String.Empty));
			}
			entries = sl.ToArray();

			return base.LoadSettings(node);
		}

		/// <summary>
		/// Called after a successful license generation.
		/// </summary>
		public override void OnAfterGenerate()
		{
			if (!IsEnabled || String.IsNullOrEmpty(url))
				return;

			// The name/value split is cached on first use; the settings panel resets it when the
			// entries are edited, and an opened project brings new plugins.
			if (paramNames == null)
			{
				paramNames = new string[entries.Length];
				paramValues = new string[entries.Length];
				for (int i = 0; i < entries.Length; i++)
				{
					// Only the first '=' splits, so "key=a=b" gives name "key" and value "a=b"; an
					// entry with no '=' becomes an empty name and value but still occupies its
					// slot.
					int equalsIndex = entries[i].IndexOf('=');
					if (equalsIndex >= 0)
					{
						paramNames[i] = entries[i].Substring(0, equalsIndex);
						paramValues[i] = entries[i].Substring(equalsIndex + 1);
					}
					else
						paramNames[i] = paramValues[i] = String.Empty;
				}
			}

			string [] vals = new string[paramNames.Length];
			// One POST per generated code; setting CurrentCodeIndex first makes
			// ReplacePlaceholders fill in values for that code.
			for (int i = 0; i < Generator.CodesToGenerate; i ++)
			{
				Generator.CurrentCodeIndex = i;
				for (int ii = 0; ii < paramNames.Length; ii ++)
					vals[ii] = Generator.ReplacePlaceholders(paramValues[ii]);
				HttpStatusCode status;
				string s = Helpers.SendHttpPost(url, paramNames, vals, out status);
				s = ExtractResponseText(s);
				// A post counts as failed only when the status is not OK and the body is not "OK"
				// (case-insensitive); either one alone is accepted.
				if (status != HttpStatusCode.OK && String.Compare(s, "OK", true) != 0)
					throw new Exception(String.Format("Cannot send HttpPost to '{0}'. Please make sure you are using a valid Url.", url));
			}
		}

		/// <summary>
		/// Returns the text of an XML response's root element, or the input unchanged when it is
		/// "OK", empty, or not parseable XML.
		/// </summary>
		private string ExtractResponseText(string s)
		{
			if (String.Compare(s, "OK", true) == 0)
				return (s);
			if (s.Length > 0)
			{
				try
				{
					XmlDocument xd = new XmlDocument();
					xd.LoadXml(s);
					s = xd.DocumentElement.InnerText;
				}
				catch { }
			}
			return (s);
		}

		/// <summary>
		/// Returns true to indicate the license generator cannot continue if SendHttpPost returns false.
		/// If any of the plugins return true, the license generator will stop generating licenses if any calls to SendHttpPost fails.
		/// </summary>
		public override bool IsCritical
		{
			// Returning true makes the exception thrown in OnAfterGenerate stop license
			// generation.
			get
			{
				return (true);
			}
		}
	}
}
