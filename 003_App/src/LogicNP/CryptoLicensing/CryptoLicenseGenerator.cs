using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Generates license codes. The generator is itself a license: its own license fields are the
	/// ones written into each code, signed with the active key pair.
	/// </summary>
	[ComVisible(false)]
	public class CryptoLicenseGenerator : CryptoLicense
	{
		private string[] generatedCodes = new string[0];

		public CryptoLicenseGenerator()
		{
			// A generator writes license fields, so its properties may be set.
			IsConfigured = true;
			KeyList = new RSAKeyList(this);
			// The settings screen refuses an empty generator name.
			Name = App.ErrorMessages.DefaultLicenseName;
			// A project has at least one profile (ErrorMessages.ProjectNeedsProfile): its own.
			AddNewProfile(Name);
		}

		#region Edition
		// No license of the generator itself is installed on this machine, so it runs as the
		// evaluation edition and every check below refuses what that edition may not do.
		public static bool IsEvaluation()
		{
			return true;
		}

		public static bool IsLimitedEdition()
		{
			return IsEvaluation();
		}

		/// <summary>
		/// The evaluation edition allows keys of 384 bits or less.
		/// </summary>
		public static bool IsKeyLengthRestricted()
		{
			return IsEvaluation();
		}

		/// <summary>
		/// Plugin settings cannot be changed in the evaluation edition.
		/// </summary>
		public static bool IsSettingsLocked()
		{
			return IsEvaluation();
		}

		public static bool IsFeatureLicensed(Feature feature)
		{
			return !IsEvaluation();
		}

		public static bool IsFeatureEnabled(Feature feature)
		{
			return IsFeatureLicensed(feature);
		}

		public static bool CheckForLicense(Feature feature)
		{
			return IsFeatureLicensed(feature);
		}

		/// <summary>
		/// Number of license features the edition lets a code carry.
		/// </summary>
		internal static int MaxFeatureCount
		{
			get
			{
				if (IsFeatureEnabled(Feature.ManageLicenses))
					return 2040;
				return IsFeatureEnabled(Feature.Standard) ? 10 : 4;
			}
		}
		#endregion

		#region Settings
		public string Name { get; set; }
		public string ProjectFilePath { get; set; }
		public string OutputFolder { get; set; }
		public string CustomErrorImageURL { get; set; }
		public bool AddCheckCode { get; set; }
		public bool BoostRandomization { get; set; }
		public int NumberOfRandomBytes { get; set; } = 4;
		public LoadMode Mode { get; set; }

		/// <summary>
		/// While false, NotifySettingsChanged reports nothing; screens turn it off while they fill
		/// their controls.
		/// </summary>
		public bool HonorSettingsChangedNotifications { get; set; } = true;

		/// <summary>
		/// Raised by NotifySettingsChanged when the project's settings were changed.
		/// </summary>
		public event EventHandler ProjectActivated;

		/// <summary>
		/// Raised when the generator switches the active profile, so screens can select it.
		/// </summary>
		public event EventHandler SyncUI;

		public void NotifySettingsChanged()
		{
			if (HonorSettingsChangedNotifications && ProjectActivated != null)
				ProjectActivated(this, EventArgs.Empty);
		}
		#endregion

		#region Keys
		public RSAKeyList KeyList { get; private set; }
		public int ActiveKeyIndex { get; set; }

		/// <summary>
		/// The public part of the active key pair, in the form CryptoLicense takes as its
		/// validation key.
		/// </summary>
		public string GetValidationKey()
		{
			return ActiveKey.PublicKey;
		}

		private RSAKey ActiveKey
		{
			get
			{
				if (KeyList.Count == 0)
					throw new Exception(App.ErrorMessages.ProjectNeedsKey);
				return KeyList[ActiveKeyIndex];
			}
		}

		/// <summary>
		/// Writes the key pairs, private parts included, and the active index under node.
		/// </summary>
		public void SaveKeyNode(XmlNode node)
		{
			XmlDocument doc = node.OwnerDocument;
			XmlElement keysNode = doc.CreateElement("Keys");
			keysNode.SetAttribute("Active", ActiveKeyIndex.ToString(CultureInfo.InvariantCulture));
			foreach (RSAKey key in KeyList)
			{
				XmlElement keyNode = doc.CreateElement("Key");
				keyNode.SetAttribute("Name", key.Name);
				keyNode.SetAttribute("Value", key.PrivateKey);
				keysNode.AppendChild(keyNode);
			}
			node.AppendChild(keysNode);
		}
		#endregion

		#region Profiles and features
		public List<Profile> Profiles { get; } = new List<Profile>();
		public int ActiveProfileIndex { get; private set; }

		public Profile AddNewProfile(string name)
		{
			Profile profile = new Profile(name);
			Profiles.Add(profile);
			return profile;
		}

		/// <summary>
		/// Makes the profile active and takes its license settings into the generator.
		/// </summary>
		public void SetActiveProfile(Profile profile)
		{
			int index = Profiles.IndexOf(profile);
			if (index < 0)
				return;
			ActiveProfileIndex = index;
			CopyLicenseSettingsFrom(profile.License);
			if (SyncUI != null)
				SyncUI(this, EventArgs.Empty);
		}

		public Profile GetActiveProfile()
		{
			if (ActiveProfileIndex >= 0 && ActiveProfileIndex < Profiles.Count)
				return Profiles[ActiveProfileIndex];
			return null;
		}

		public List<string> FeatureNames { get; } = new List<string>();

		/// <summary>
		/// Names feature number (1-based); unnamed features before it get empty names.
		/// </summary>
		public void SetFeatureName(int number, string name)
		{
			while (FeatureNames.Count < number)
				FeatureNames.Add(string.Empty);
			FeatureNames[number - 1] = name;
		}
		#endregion

		#region Plugins
		/// <summary>
		/// The plugin classes of the project.
		/// </summary>
		public List<LicenseItem> Classes { get; } = new List<LicenseItem>();

		/// <summary>
		/// The customer fields that the main window edits beside the database plugin.
		/// </summary>
		public UserFields UserFields { get; } = new UserFields();

		public CryptoLicenseGeneratorUserDataPlugin ActiveUserDataPlugin { get; set; }
		public CryptoLicenseGeneratorSettingsPlugin ActiveSettingsPlugin { get; set; }
		public CryptoLicenseGeneratorPlugin ActiveDataExchangePlugin { get; set; }
		public CryptoLicenseGeneratorPlugin ActiveDBWorkerPlugin { get; set; }

		public T CreatePlugin<T>() where T : CryptoLicenseGeneratorPlugin, new()
		{
			T plugin = new T();
			plugin.Generator = this;
			return plugin;
		}

		internal CryptoLicenseGeneratorPlugin CreatePlugin(Type type)
		{
			CryptoLicenseGeneratorPlugin plugin = Activator.CreateInstance(type) as CryptoLicenseGeneratorPlugin;
			if (plugin != null)
				plugin.Generator = this;
			return plugin;
		}
		#endregion

		#region Project file
		private static readonly string[] SettingNames = { "Name", "LicenseServiceURL", "LicenseServiceSettingsFilePath", "AddCheckCode", "CustomErrorImageURL", "NumberOfRandomBytes", "BoostRandomization", "ServiceParamEncryptionMode", "OutputFolder" };
		private static readonly string[] UserFieldNames = { "Company", "Notes", "AddToDatabase" };
		private static readonly string[] ProfileNames = { "Name", "RequireActivation", "OfflineActivation", "GetLicenseFromProfileReturnsSameLicensePerMachine", "ActivationKeyCount", "FeatureOption", "SerialValidationMode", "MinimumRunTimeEnabled", "MinimumRunTimeDays", "Perpetual" };

		/// <summary>
		/// Writes the project to an XML file: the settings, the customer fields, the key pairs,
		/// the profiles (name and options; not their license settings), the feature names and the
		/// classes, each with its plugin's settings. The file becomes the project file.
		/// </summary>
		public void Save(string path)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Project"));
			WriteProperties(this, root, SettingNames);
			WriteProperties(UserFields, AddElement(root, "UserFields"), UserFieldNames);
			SaveKeyNode(root);
			foreach (Profile profile in Profiles)
				WriteProperties(profile, AddElement(root, "Profile"), ProfileNames);
			foreach (string feature in FeatureNames)
				AddElement(root, "Feature").SetAttribute("Name", feature);
			foreach (LicenseItem item in Classes)
			{
				XmlElement node = AddElement(root, "Class");
				node.SetAttribute("Type", item.TypeName);
				if (item.FileName != null)
					node.SetAttribute("File", item.FileName);
				if (item.Plugin != null)
					item.Plugin.SaveSettings(node);
			}
			doc.Save(path);
			ProjectFilePath = path;
		}

		/// <summary>
		/// Reads a project file that Save wrote into this (new) generator: the first profile into
		/// the project's own one. What the edition refuses in the program (longer keys, more
		/// profiles, classes) is refused here with the edition's message.
		/// </summary>
		public void Load(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			XmlElement root = doc.DocumentElement;
			ReadProperties(this, root, SettingNames);
			ReadProperties(UserFields, root["UserFields"], UserFieldNames);
			foreach (XmlElement node in root["Keys"].SelectNodes("Key"))
				KeyList.Add(new RSAKey(node.GetAttribute("Name"), node.GetAttribute("Value")));
			ActiveKeyIndex = int.Parse(root["Keys"].GetAttribute("Active"), CultureInfo.InvariantCulture);
			XmlNodeList profiles = root.SelectNodes("Profile");
			for (int i = 0; i < profiles.Count; i++)
			{
				if (i > 0 && !IsFeatureLicensed(Feature.Profiles))
					throw new Exception(App.ErrorMessages.NewProfileProfessionalOnly);
				ReadProperties(i == 0 ? Profiles[0] : AddNewProfile(null), (XmlElement)profiles[i], ProfileNames);
			}
			foreach (XmlElement node in root.SelectNodes("Feature"))
				FeatureNames.Add(node.GetAttribute("Name"));
			foreach (XmlElement node in root.SelectNodes("Class"))
			{
				if (!CheckForLicense(Feature.ManageLicenses))
					throw new Exception(App.ErrorMessages.PluginsEnterpriseOnly);
				LicenseItem item = new LicenseItem(node.HasAttribute("File") ? node.GetAttribute("File") : null, node.GetAttribute("Type"), this);
				Classes.Add(item);
				if (item.Plugin != null)
					item.Plugin.LoadSettings(node);
			}
			ProjectFilePath = path;
		}

		private static XmlElement AddElement(XmlElement parent, string name)
		{
			return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
		}

		/// <summary>
		/// Writes the named properties of owner as attributes of node; null values are left out.
		/// </summary>
		private static void WriteProperties(object owner, XmlElement node, string[] names)
		{
			foreach (string name in names)
			{
				object value = owner.GetType().GetProperty(name).GetValue(owner, null);
				if (value != null)
					node.SetAttribute(name, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static void ReadProperties(object owner, XmlElement node, string[] names)
		{
			foreach (string name in names)
			{
				PropertyInfo property = owner.GetType().GetProperty(name);
				if (node.HasAttribute(name))
					property.SetValue(owner, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(node.GetAttribute(name)), null);
			}
		}
		#endregion

		#region Generation
		public int CodesToGenerate { get; set; } = 1;
		public int CurrentCodeIndex { get; set; }
		public GenerationState LastGenerationState { get; private set; } = new GenerationState();

		/// <summary>
		/// Makes CodesToGenerate license codes from the generator's license fields, each signed
		/// with the active key pair, and returns them one per line. Afterwards every plugin of the
		/// project is told; a failing critical plugin stops with its exception, any other failure
		/// becomes LastGenerationState.Warning.
		/// </summary>
		public string Generate()
		{
			RSAKey key = ActiveKey;
			if (FeatureData != null)
				for (int i = MaxFeatureCount; i < FeatureData.Length * 8; i++)
					if ((FeatureData[i / 8] & (1 << (i % 8))) != 0)
						throw new Exception(App.ErrorMessages.FeatureLimit);

			LastGenerationState = new GenerationState();
			if (ActiveUserDataPlugin != null)
			{
				string userData = ActiveUserDataPlugin.GetUserData();
				if (userData != null)
					CustomerName = userData;
			}

			// The private key signs the codes (and, in SerializeLicense, a separate runtime
			// license's activation data).
			KeyBytes = Convert.FromBase64String(key.PrivateKey);
			// A code carries the time it was issued (its ID); where no ID is set, each code gets
			// the time it is made.
			bool stampIssueTime = IssuedOn == DateTime.MinValue;
			string[] codes = new string[CodesToGenerate];
			for (int i = 0; i < codes.Length; i++)
			{
				if (stampIssueTime)
					IssuedOn = DateTime.Now;
				ActivationData = null;
				byte[] licenseData = SerializeLicense();
				codes[i] = HashProvider.RawEncode(licenseData, HashProvider.ComputeHash(KeyBytes, licenseData));
			}
			if (stampIssueTime)
				IssuedOn = DateTime.MinValue;
			generatedCodes = codes;

			foreach (LicenseItem item in Classes)
			{
				if (item.Plugin == null)
					continue;
				try
				{
					item.Plugin.OnAfterGenerate();
				}
				catch (Exception e)
				{
					if (item.Plugin.IsCritical)
						throw;
					LastGenerationState.Warning = e;
				}
			}
			return string.Join(App.ErrorMessages.NewLine, codes);
		}

		/// <summary>
		/// Fills {LicenseCode} with the code at CurrentCodeIndex of the last generation and
		/// {UserData} with the license's user data.
		/// </summary>
		public string ReplacePlaceholders(string text)
		{
			string code = CurrentCodeIndex >= 0 && CurrentCodeIndex < generatedCodes.Length ? generatedCodes[CurrentCodeIndex] : string.Empty;
			return text.Replace("{LicenseCode}", code).Replace("{UserData}", CustomerName ?? string.Empty);
		}
		#endregion
	}

	/// <summary>
	/// The outcome of the last Generate call.
	/// </summary>
	[ComVisible(false)]
	public class GenerationState
	{
		/// <summary>
		/// The failure of a non-critical plugin, or null.
		/// </summary>
		public Exception Warning;
	}

	/// <summary>
	/// Customer fields of a project: company, notes and whether generated licenses go to the
	/// database.
	/// </summary>
	[ComVisible(false)]
	public class UserFields
	{
		public string Company { get; set; }
		public string Notes { get; set; }
		public bool AddToDatabase { get; set; }
	}
}
