/*
 * Collects license-service options in a dialog and turns them into a generated license-service
 * project on disk. OKButton_Click reads the controls into a LicenseServiceSettings and passes it
 * to GenerateLicenseFiles. That method copies a language-specific template folder into the output
 * folder, rewrites placeholder strings in the copied files, then adds, deletes, moves and renames
 * files depending on whether the service is server-hosted or customer-deployed. The
 * LicenseGenerator field must be set by the caller before that runs, because its project path, key
 * and generated licenses feed the output. Errors in the cleanup steps are swallowed, while earlier
 * errors reach the caller.
 */
namespace App
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Xml;
	using System.IO;
	using Microsoft.Win32;
	using LogicNP.CryptoLicensing;

	internal class LicenseGeneratorForm2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set from outside this form. GenerateLicenseFiles reads its ProjectFilePath, writes its
		/// key into the server file, calls Generate on it and finally updates its OutputFolder, so
		/// it must not be null when OK is pressed.
		/// </summary>
		internal LogicNP.CryptoLicensing.CryptoLicenseGenerator LicenseGenerator;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox cryptloLicFolderTextBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label locationLabel;
		private System.Windows.Forms.Label cryptoLicLocLabel;
		private System.Windows.Forms.ComboBox languageCombo;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox irsUserTextBox;
		private System.Windows.Forms.TextBox irsPasswordTextBox;
		private System.Windows.Forms.GroupBox configOptionsGroup;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.RadioButton customerDeployedOption;
		private System.Windows.Forms.RadioButton serverHostedOption;
		private System.Windows.Forms.GroupBox customerDeployedGroup;
		private System.Windows.Forms.TextBox machineCodeTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox addressTextBox;
		private System.Windows.Forms.Label label4;

		internal LicenseGeneratorForm2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void BrowseButton_Click(object sender, System.EventArgs e)
		{
			// The chosen path only fills the text box; nothing checks it until generation copies
			// into it.
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			if (folderDlg.ShowDialog() == DialogResult.OK)
				cryptloLicFolderTextBox.Text = folderDlg.SelectedPath;
		}

		private void LicenseGeneratorForm2_Load(object sender, System.EventArgs e)
		{
			// Index 0 is the first of the two language items; OKButton_Click casts the index
			// straight to LicenseServiceLanguage.
			languageCombo.SelectedIndex = 0;
			Icon = Helpers.CreateIconFromResource(IconResources.server);
			// Fixing the minimum at the designed size lets the form grow but never shrink below
			// its layout.
			MinimumSize = this.Size;
			// The designer leaves both options unchecked, so this fires
			// ServerHostedOption_CheckedChanged; customerDeployedGroup stays disabled as the
			// designer set it.
			serverHostedOption.Checked = true;
			addressTextBox.Text = StringLookup.GetString(80925);
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// TemplateFolder, LicenseCode and the customer-deployed service fields are not set
				// here. GenerateLicenseFiles therefore uses the default template folder and an
				// empty license code, and it takes the other values as LicenseServiceSettings
				// holds them.
				LogicNP.CryptoLicensing.LicenseServiceSettings settings = new LogicNP.CryptoLicensing.LicenseServiceSettings();
				settings.Type = serverHostedOption.Checked ? LogicNP.CryptoLicensing.LicenseServiceType.ServerHosted : LogicNP.CryptoLicensing.LicenseServiceType.CustomerDeployed;
				settings.OutputFolder = cryptloLicFolderTextBox.Text;
				// The cast relies on the combo item order matching the enum's numeric values:
				// index 0 becomes the value 0 of LicenseServiceLanguage.
				settings.Language = (LogicNP.CryptoLicensing.LicenseServiceLanguage)languageCombo.SelectedIndex;
				settings.ConfigUserName = irsUserTextBox.Text;
				settings.ConfigPassword = irsPasswordTextBox.Text;
				settings.ListenToAddress = addressTextBox.Text;
				settings.HostMachineCode = machineCodeTextBox.Text;
				// Only a true result shows the success message and saves the folder. A false
				// result, such as an empty address in customer-deployed mode, shows nothing.
				if (GenerateLicenseFiles(settings))
				{
					MessageBox.Show(StringLookup.GetString(80974), StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Information);
					// Passes the output folder text, not a template path, to
					// Helpers.SaveTemplateFolder.
					Helpers.SaveTemplateFolder(cryptloLicFolderTextBox.Text);
				}
			}
			catch (Exception ex)
			{
				// Any exception from generation ends up here, for example Replace opening a file
				// the template lacked. Because okButton carries DialogResult.OK, a modally shown
				// form still closes after this handler.
				MessageBox.Show(StringLookup.GetString(81226) + ex.Message, StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}		
		}

		/// <summary>
		/// Reads a string value from a key under HKEY_CURRENT_USER. It falls back to the
		/// executable's directory when the key or value is missing, empty or not a string, or when
		/// the read throws.
		/// </summary>
		internal static string GetDefaultTemplateFolder()
		{
			string folder = null;
			try
			{
				RegistryKey imKey = Registry.CurrentUser.OpenSubKey(StringLookup.GetString(81295));
				if(imKey != null)
				{
					using (imKey)
					{
						// The as cast yields null for non-string values such as DWORDs, and the
						// fallback below then covers them.
						folder = imKey.GetValue(StringLookup.GetString(81386)) as string;
					}	
				}
			}
			catch 
			{
			}
			if (string.IsNullOrEmpty(folder))
				folder = Path.GetDirectoryName(Application.ExecutablePath);

			return folder;
		}

		/// <summary>
		/// Returns false without writing anything when no template folder resolves. It returns
		/// false after the template copy when customer-deployed mode has no listen address, and
		/// true otherwise, even if a swallowed cleanup step failed; other I/O errors propagate.
		/// </summary>
		internal bool GenerateLicenseFiles(LogicNP.CryptoLicensing.LicenseServiceSettings settings)
		{
			// Normalises a null code to empty so replacement entry 8 always holds a string.
			if (settings.LicenseCode == null)
				settings.LicenseCode = string.Empty;

			bool ok = false;
			string templateFolder = string.IsNullOrEmpty(settings.TemplateFolder) ? GetDefaultTemplateFolder() : settings.TemplateFolder;
			if (string.IsNullOrEmpty(templateFolder))
				return ok; // failure

			// The template subfolder depends on the language: CS picks one looked-up name, and
			// every other language picks the other.
			string folder = Path.Combine(templateFolder, (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(81440) : StringLookup.GetString(81407));
            // Prefers the first project file name and falls back to the extension-adjusted name
            // without checking that it exists. The result feeds replacement entry 1 and two later
            // copies.
            string imProjFile = Path.Combine(templateFolder, StringLookup.GetString(81473));
            if (!File.Exists(imProjFile))
                imProjFile = Path.Combine(templateFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(81548)));
			
			// copy template files
			Helpers.CopyDirectory(folder, settings.OutputFolder);

			// Placeholders searched for in each rewritten file; they are built as a parallel array
			// with the 20 entries of destStrings below.
			string[] origStrings = new string[20] { StringLookup.GetString(81722),
													StringLookup.GetString(81761),
													StringLookup.GetString(81816),
													StringLookup.GetString(81853),
													StringLookup.GetString(81890),
													StringLookup.GetString(81913),
													StringLookup.GetString(81948),
													StringLookup.GetString(82015),
													StringLookup.GetString(76559),
													StringLookup.GetString(82060),
													StringLookup.GetString(82109),
													StringLookup.GetString(82140),
													StringLookup.GetString(82185),
													StringLookup.GetString(82230),
													StringLookup.GetString(82253),
													StringLookup.GetString(82276),
													StringLookup.GetString(82313),
													StringLookup.GetString(82332), 
													StringLookup.GetString(82375),
													StringLookup.GetString(82436)
			};

			// Entries by index: 0 is only for server-hosted; 1 to 3 are the project path and
			// config credentials; 4 to 6 stay empty until the customer-deployed block fills them;
			// 7 and 17 are chosen by type (17 also by language); 8 is the license code; 9 to 16
			// are only for customer-deployed; 18 differs only for customer-deployed VB; 19 is a
			// fresh GUID each run.
			string[] destStrings = new string[20] { (settings.Type == LicenseServiceType.ServerHosted) ? Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(82463)) + Path.GetFileName(LicenseGenerator.ProjectFilePath) : string.Empty,
													imProjFile,
													settings.ConfigUserName,
													settings.ConfigPassword,
													"",
													"",
													"",
													(settings.Type == LicenseServiceType.CustomerDeployed) ? StringLookup.GetString(82521) : StringLookup.GetString(82518),
													settings.LicenseCode, 
													(settings.Type == LicenseServiceType.CustomerDeployed) ? Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(82524)) : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.ServiceName : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.ServiceDisplayName : string.Empty, 
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.ServiceDescription : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.AppText : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.AppIcon : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? settings.StartMinimized.ToString() : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? StringLookup.GetString(82601) : string.Empty,
													(settings.Type == LicenseServiceType.CustomerDeployed) ? ((settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(82779) : StringLookup.GetString(82722)) : ((settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(82683) : StringLookup.GetString(82644)),
													(settings.Type != LicenseServiceType.CustomerDeployed || settings.Language != LicenseServiceLanguage.VB) ? StringLookup.GetString(82836) : StringLookup.GetString(82897),
													Guid.NewGuid().ToString()
				};

			// Generates two licenses with the shared LicenseGenerator, calling UpdateSettings
			// before each Generate. This leaves its copied settings, machine code and user data
			// changed for later users of the generator.
			if (settings.Type == LicenseServiceType.CustomerDeployed)
			{
				Profile profile = new Profile(StringLookup.GetString(82936));
				LicenseGenerator.CopyLicenseSettingsFrom(profile.License);
				// The first license is tied to the host machine code typed in the dialog and fills
				// entry 6.
				LicenseGenerator.MachineCodeAsString = settings.HostMachineCode;
				LicenseGenerator.UpdateSettings<LicensedComponent>();
				destStrings[6] = LicenseGenerator.Generate();
                // Returning here leaves the copied, still unreplaced templates in the output
                // folder and hands OKButton_Click a false result with no message.
                if (string.IsNullOrEmpty(settings.ListenToAddress))
                    return ok;
                destStrings[4] = settings.ListenToAddress;
				// Clearing the machine code keeps the second license from reusing the host code.
				// That license carries the listen address as user data instead and fills entry 5.
				LicenseGenerator.MachineCode = null;
				LicenseGenerator.UserData = settings.ListenToAddress;
				LicenseGenerator.UpdateSettings<LicensedComponent>();
				destStrings[5] = LicenseGenerator.Generate();
			}

			// Each Replace below rewrites a copied file in place with the same two tables. All ten
			// paths must exist after CopyDirectory, or File.OpenText throws and stops the run
			// before the later copies.
			string imFile = Path.Combine(settings.OutputFolder, (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(82982) : StringLookup.GetString(82947));
			Replace(imFile, origStrings, destStrings);

			string mCSFile = Path.Combine(settings.OutputFolder,
										  Path.Combine(StringLookup.GetString(83017), 
													   (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(83067) : StringLookup.GetString(83036)));
			Replace(mCSFile, origStrings, destStrings);

			string mCMFile = Path.Combine(settings.OutputFolder,
										  Path.Combine(StringLookup.GetString(83017), 
													   (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(83127) : StringLookup.GetString(83098)));
			Replace(mCMFile, origStrings, destStrings);

			string mSCSFile = Path.Combine(settings.OutputFolder,
										  Path.Combine(StringLookup.GetString(83017), 
													   (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(83185) : StringLookup.GetString(83156)));
			Replace(mSCSFile, origStrings, destStrings);

			string mSCMFile = Path.Combine(settings.OutputFolder, StringLookup.GetString(83214));
			Replace(mSCMFile, origStrings, destStrings);

			string sfFile = Path.Combine(settings.OutputFolder, StringLookup.GetString(83235));
			Replace(sfFile, origStrings, destStrings);

			string ssfFile = Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
														     StringLookup.GetString(83277)));
			Replace(ssfFile, origStrings, destStrings);

			string ssdfFile = Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
															  StringLookup.GetString(83302)));
			Replace(ssdfFile, origStrings, destStrings);

			string hPC = Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
														  StringLookup.GetString(83343)));
			// hPC is rewritten here, but the server-hosted branch deletes it again.
			Replace(hPC, origStrings, destStrings);

			string uPC = Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(83380)));
			Replace(uPC, origStrings, destStrings);

			// Overwrites with the resolved project file, so the output holds the same file whose
			// path went into replacement entry 1.
			File.Copy(imProjFile, Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(83479))), true);

			// copy generator file
			File.Copy(LicenseGenerator.ProjectFilePath, Path.Combine(settings.OutputFolder, 
				Path.Combine(StringLookup.GetString(83562), 
				Path.GetFileName(LicenseGenerator.ProjectFilePath))), true);

			if (settings.Type == LicenseServiceType.CustomerDeployed)
			{
				// Written after all Replace calls, so placeholder substitution never touches this
				// file.
				SaveLicenseServerFile(Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(83579))));
				File.Delete(Path.Combine(settings.OutputFolder, 
					Path.Combine(StringLookup.GetString(83260), 
					Path.GetFileName(LicenseGenerator.ProjectFilePath))));
				File.Delete(Path.Combine(settings.OutputFolder, 
					Path.Combine(StringLookup.GetString(83260), 
					StringLookup.GetString(83277))));
				File.Delete(Path.Combine(settings.OutputFolder, (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(83655) : StringLookup.GetString(83620)));
				File.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83690)));
				// The second file is moved onto the name of the one just deleted, so the delete
				// above must come first or Move fails because the target exists.
				File.Move(Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
					StringLookup.GetString(83302))),
					Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
					StringLookup.GetString(83277))));
				// Same lookup as imProjFile: the first name, else the extension-adjusted one,
				// without checking that it exists.
				string decoderProjFile = Path.Combine(templateFolder, StringLookup.GetString(83741));
                if (!File.Exists(decoderProjFile))
                    decoderProjFile = Path.Combine(templateFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(83784)));
				// These two copies pass the overwrite flag, so files left by an earlier run are
				// replaced.
				File.Copy(decoderProjFile, Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(83863))), true);
				File.Copy(decoderProjFile, Path.Combine(settings.OutputFolder, StringLookup.GetString(83741)), true);

				// finally, delete unnecessary sub-folders
				try
				{
					// Every step through the rename below shares one empty catch. The first
					// failing delete or move therefore skips all that follow, while the method
					// still reports success.
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83017)), true);
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83914)), true);
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83929)), true);
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83958)), true);
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83993)), true);
					File.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(84014)));
					File.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(83655)));
					File.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(84043)));
					File.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(84108)));
					Directory.Delete(Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(84173))), true);
					// Created after the subfolder deletions; CreateDirectory does nothing if the
					// folder already exists.
					Directory.CreateDirectory(Path.Combine(settings.OutputFolder, StringLookup.GetString(84222)));
					// Clears the target of the rename below, since File.Move throws when the
					// destination exists. The CS and VB source and target are chosen by the same
					// language test.
					File.Delete(Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension((settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(84239) : StringLookup.GetString(84292))));
					if(settings.Language == LicenseServiceLanguage.CS)
						File.Move(Path.Combine(settings.OutputFolder, StringLookup.GetString(82982)), Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(84239))));
					else
						File.Move(Path.Combine(settings.OutputFolder, StringLookup.GetString(82947)), Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(84292))));
					File.Delete(Path.Combine(settings.OutputFolder, Helpers.ReplaceLicSvrFileExtension(StringLookup.GetString(84345))));
				}

				catch {}
			}
			else
			{
				try
				{
					// Server-hosted cleanup, also under one empty catch. It removes the file that
					// customer-deployed mode renames, a subfolder and the rewritten hPC, then
					// patches the language-specific file passed to AuthorizeLicenseServerApp.
					File.Delete(Path.Combine(settings.OutputFolder, Path.Combine(StringLookup.GetString(83260), 
						StringLookup.GetString(83302))));
					Directory.Delete(Path.Combine(settings.OutputFolder, StringLookup.GetString(84400)), true);
					File.Delete(hPC);
					AuthorizeLicenseServerApp((Path.Combine(settings.OutputFolder, (settings.Language == LicenseServiceLanguage.CS) ? StringLookup.GetString(83655) : StringLookup.GetString(83620))));	
				}

				catch {}
			}

			// Reached after either branch, whatever cleanup errors were swallowed.
			ok = true;

			// save config info
			LicenseGenerator.OutputFolder = settings.OutputFolder;
			// Stores the output folder on the generator and tells it the settings changed.
			LicenseGenerator.NotifySettingsChanged();
			return ok;
		}
		#region Methods

		/// <summary>
		/// Loads the XML file and finds the first selected node whose attribute contains a given
		/// substring. It points that node's child at the project file in the default template
		/// folder, saves and stops. Any error, including a node lacking the attribute, is
		/// swallowed, and before the save that leaves the file unchanged.
		/// </summary>
		private void AuthorizeLicenseServerApp(string trustedAppsFile)
		{
			try
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With no resolver, Load does not fetch DTDs or external entities the file
				// references.
				doc.XmlResolver = null;
				doc.Load(trustedAppsFile);

				XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
				// XPath names without a prefix match only elements in no namespace, so the root's
				// namespace is bound to the prefix the queries below use.
				nsmgr.AddNamespace(StringLookup.GetString(84411), doc.DocumentElement.NamespaceURI);

				foreach (XmlNode dependencyNode in doc.SelectNodes(StringLookup.GetString(84418), nsmgr))
				{

					// A missing attribute makes the indexer return null, and the .Value access
					// then throws and ends the method through the catch.
					if (dependencyNode.Attributes[StringLookup.GetString(84449)].Value.Contains(StringLookup.GetString(84464)))
					{
						XmlNode imNode = dependencyNode.SelectSingleNode(StringLookup.GetString(84531), nsmgr);
						if (imNode != null)
							imNode.InnerText = Path.Combine(GetDefaultTemplateFolder(), StringLookup.GetString(81473));

						// Saves even when the child node was absent, then returns, so only the
						// first matching node is ever changed.
						doc.Save(trustedAppsFile);
						return;
					}
				}
			}

			catch {}
		}

		/// <summary>
		/// Builds a small XML document with a version attribute of 3.7, the generator's key node
		/// and two empty child elements, then writes it through a FileStream. FileMode.Create replaces any
		/// existing file.
		/// </summary>
		private void SaveLicenseServerFile(string outFile)
		{
			XmlDocument doc = new XmlDocument();
			// write root element
			XmlNode rootNode = doc.CreateElement(StringLookup.GetString(71864));
			Helpers.AddAttribute(rootNode, StringLookup.GetString(69386), 3.7f);
			doc.AppendChild(rootNode);

			// The generator writes its key node after the attribute and before the two empty
			// children, so the key precedes them in the document.
			LicenseGenerator.SaveKeyNode(rootNode);

			// write child elements
			Helpers.AddElement(rootNode, StringLookup.GetString(84556));
			Helpers.AddElement(rootNode, StringLookup.GetString(84579));

			FileStream stream = new FileStream(outFile, FileMode.Create, FileAccess.Write, FileShare.Read);
			using (stream)
			{
				doc.Save(stream);
			}
		}
		
		/// <summary>
		/// Loads the whole file as one string, substitutes through Helpers.ReplaceInString and
		/// rewrites the file. The reader is closed first because File.CreateText truncates the same
		/// path, and a still-open reader would make that open fail.
		/// </summary>
		private void Replace(string file, string[] origStrings, string[] destStrings)
		{
			StreamReader origReader = File.OpenText(file);
			string content = "";
			using (origReader)
			{
				content = origReader.ReadToEnd();
			}
				
			content = Helpers.ReplaceInString(content, origStrings, destStrings);

			StreamWriter writer = File.CreateText(file);
			using (writer)
			{
				writer.Write(content);
			}
        }

		private void CustomerDeployedOption_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both radio buttons sit directly on the form, so they uncheck each other, and
			// together the two handlers keep exactly one option group enabled.
			customerDeployedGroup.Enabled = customerDeployedOption.Checked;
		}

		private void ServerHostedOption_CheckedChanged(object sender, System.EventArgs e)
		{
			configOptionsGroup.Enabled = serverHostedOption.Checked;
		}
		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on the Dispose() path, not from the finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseGeneratorForm2));
			this.cryptloLicFolderTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.locationLabel = new System.Windows.Forms.Label();
			this.cryptoLicLocLabel = new System.Windows.Forms.Label();
			this.languageCombo = new System.Windows.Forms.ComboBox();
			this.okButton = new System.Windows.Forms.Button();
			this.userLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.irsUserTextBox = new System.Windows.Forms.TextBox();
			this.irsPasswordTextBox = new System.Windows.Forms.TextBox();
			this.configOptionsGroup = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.customerDeployedGroup = new System.Windows.Forms.GroupBox();
			this.addressTextBox = new System.Windows.Forms.TextBox();
			this.machineCodeTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.customerDeployedOption = new System.Windows.Forms.RadioButton();
			this.serverHostedOption = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.configOptionsGroup.SuspendLayout();
			this.customerDeployedGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// cryptloLicFolderTextBox
			// 
			this.cryptloLicFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cryptloLicFolderTextBox.Location = new System.Drawing.Point(13, 29);
			this.cryptloLicFolderTextBox.Name = StringLookup.GetString(84612);
			this.cryptloLicFolderTextBox.Size = new System.Drawing.Size(540, 20);
			this.cryptloLicFolderTextBox.TabIndex = 1;
			this.cryptloLicFolderTextBox.Text = StringLookup.GetString(84639);
			// 
			// browseButton
			// 
			this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.browseButton.Location = new System.Drawing.Point(559, 27);
			this.browseButton.Name = StringLookup.GetString(84674);
			this.browseButton.Size = new System.Drawing.Size(82, 20);
			this.browseButton.TabIndex = 2;
			this.browseButton.Text = StringLookup.GetString(84689);
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.BrowseButton_Click);
			// 
			// locationLabel
			// 
			this.locationLabel.Location = new System.Drawing.Point(10, 13);
			this.locationLabel.Name = StringLookup.GetString(54697);
			this.locationLabel.Size = new System.Drawing.Size(476, 13);
			this.locationLabel.TabIndex = 0;
			this.locationLabel.Text = StringLookup.GetString(84708);
			// 
			// cryptoLicLocLabel
			// 
			this.cryptoLicLocLabel.Location = new System.Drawing.Point(10, 55);
			this.cryptoLicLocLabel.Name = StringLookup.GetString(57122);
			this.cryptoLicLocLabel.Size = new System.Drawing.Size(97, 18);
			this.cryptoLicLocLabel.TabIndex = 3;
			this.cryptoLicLocLabel.Text = StringLookup.GetString(84829);
			// 
			// languageCombo
			// 
			this.languageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.languageCombo.FormattingEnabled = true;
			this.languageCombo.Items.AddRange(new object[] {
            StringLookup.GetString(84860),
            StringLookup.GetString(84865)});
			this.languageCombo.Location = new System.Drawing.Point(113, 52);
			this.languageCombo.Name = StringLookup.GetString(84878);
			this.languageCombo.Size = new System.Drawing.Size(77, 21);
			this.languageCombo.TabIndex = 3;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(415, 519);
			this.okButton.Name = StringLookup.GetString(84901);
			this.okButton.Size = new System.Drawing.Size(154, 23);
			this.okButton.TabIndex = 8;
			this.okButton.Text = StringLookup.GetString(84932);
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// userLabel
			// 
			this.userLabel.AutoSize = true;
			this.userLabel.Location = new System.Drawing.Point(18, 24);
			this.userLabel.Name = StringLookup.GetString(57471);
			this.userLabel.Size = new System.Drawing.Size(55, 13);
			this.userLabel.TabIndex = 8;
			this.userLabel.Text = StringLookup.GetString(84977);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(224, 23);
			this.label1.Name = StringLookup.GetString(61336);
			this.label1.Size = new System.Drawing.Size(53, 13);
			this.label1.TabIndex = 8;
			this.label1.Text = StringLookup.GetString(84994);
			// 
			// irsUserTextBox
			// 
			this.irsUserTextBox.Location = new System.Drawing.Point(79, 21);
			this.irsUserTextBox.Name = StringLookup.GetString(85011);
			this.irsUserTextBox.Size = new System.Drawing.Size(102, 20);
			this.irsUserTextBox.TabIndex = 0;
			// 
			// irsPasswordTextBox
			// 
			this.irsPasswordTextBox.Location = new System.Drawing.Point(283, 21);
			this.irsPasswordTextBox.Name = StringLookup.GetString(85034);
			this.irsPasswordTextBox.Size = new System.Drawing.Size(122, 20);
			this.irsPasswordTextBox.TabIndex = 1;
			// 
			// configOptionsGroup
			// 
			this.configOptionsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.configOptionsGroup.Controls.Add(this.irsUserTextBox);
			this.configOptionsGroup.Controls.Add(this.irsPasswordTextBox);
			this.configOptionsGroup.Controls.Add(this.userLabel);
			this.configOptionsGroup.Controls.Add(this.label1);
			this.configOptionsGroup.Location = new System.Drawing.Point(26, 186);
			this.configOptionsGroup.Name = StringLookup.GetString(85057);
			this.configOptionsGroup.Size = new System.Drawing.Size(634, 49);
			this.configOptionsGroup.TabIndex = 5;
			this.configOptionsGroup.TabStop = false;
			this.configOptionsGroup.Text = StringLookup.GetString(85080);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(576, 519);
			this.cancelButton.Name = StringLookup.GetString(85157);
			this.cancelButton.Size = new System.Drawing.Size(83, 23);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = StringLookup.GetString(85176);
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// customerDeployedGroup
			// 
			this.customerDeployedGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.customerDeployedGroup.Controls.Add(this.addressTextBox);
			this.customerDeployedGroup.Controls.Add(this.machineCodeTextBox);
			this.customerDeployedGroup.Controls.Add(this.label4);
			this.customerDeployedGroup.Controls.Add(this.label3);
			this.customerDeployedGroup.Enabled = false;
			this.customerDeployedGroup.Location = new System.Drawing.Point(29, 294);
			this.customerDeployedGroup.Margin = new System.Windows.Forms.Padding(2);
			this.customerDeployedGroup.Name = StringLookup.GetString(85189);
			this.customerDeployedGroup.Padding = new System.Windows.Forms.Padding(2);
			this.customerDeployedGroup.Size = new System.Drawing.Size(630, 220);
			this.customerDeployedGroup.TabIndex = 7;
			this.customerDeployedGroup.TabStop = false;
			this.customerDeployedGroup.Text = StringLookup.GetString(85214);
			// 
			// addressTextBox
			// 
			this.addressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.addressTextBox.Location = new System.Drawing.Point(14, 106);
			this.addressTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.addressTextBox.Name = StringLookup.GetString(85364);
			this.addressTextBox.Size = new System.Drawing.Size(598, 20);
			this.addressTextBox.TabIndex = 0;
			// 
			// machineCodeTextBox
			// 
			this.machineCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.machineCodeTextBox.Location = new System.Drawing.Point(14, 186);
			this.machineCodeTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.machineCodeTextBox.Name = StringLookup.GetString(49949);
			this.machineCodeTextBox.Size = new System.Drawing.Size(598, 20);
			this.machineCodeTextBox.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(14, 128);
			this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label4.Name = StringLookup.GetString(61466);
			this.label4.Size = new System.Drawing.Size(598, 56);
			this.label4.TabIndex = 3;
			this.label4.Text = StringLookup.GetString(85389);
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(14, 24);
			this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label3.Name = StringLookup.GetString(58655);
			this.label3.Size = new System.Drawing.Size(598, 80);
			this.label3.TabIndex = 1;
			this.label3.Text = resources.GetString(StringLookup.GetString(85717));
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// customerDeployedOption
			// 
			this.customerDeployedOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.customerDeployedOption.Font = new System.Drawing.Font(StringLookup.GetString(56854), 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.customerDeployedOption.Location = new System.Drawing.Point(11, 240);
			this.customerDeployedOption.Margin = new System.Windows.Forms.Padding(2);
			this.customerDeployedOption.Name = StringLookup.GetString(85740);
			this.customerDeployedOption.Size = new System.Drawing.Size(649, 50);
			this.customerDeployedOption.TabIndex = 6;
			this.customerDeployedOption.TabStop = true;
			this.customerDeployedOption.Text = StringLookup.GetString(85781);
			this.customerDeployedOption.UseVisualStyleBackColor = true;
			this.customerDeployedOption.CheckedChanged += new System.EventHandler(this.CustomerDeployedOption_CheckedChanged);
			// 
			// serverHostedOption
			// 
			this.serverHostedOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.serverHostedOption.Font = new System.Drawing.Font(StringLookup.GetString(56854), 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.serverHostedOption.Location = new System.Drawing.Point(11, 137);
			this.serverHostedOption.Margin = new System.Windows.Forms.Padding(2);
			this.serverHostedOption.Name = StringLookup.GetString(86059);
			this.serverHostedOption.Size = new System.Drawing.Size(649, 45);
			this.serverHostedOption.TabIndex = 4;
			this.serverHostedOption.TabStop = true;
			this.serverHostedOption.Text = StringLookup.GetString(86096);
			this.serverHostedOption.UseVisualStyleBackColor = true;
			this.serverHostedOption.CheckedChanged += new System.EventHandler(this.ServerHostedOption_CheckedChanged);
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label2.Location = new System.Drawing.Point(10, 76);
			this.label2.Name = StringLookup.GetString(57773);
			this.label2.Size = new System.Drawing.Size(652, 59);
			this.label2.TabIndex = 10;
			this.label2.Text = resources.GetString(StringLookup.GetString(86486));
			// 
			// LicenseGeneratorForm2
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(671, 554);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.customerDeployedGroup);
			this.Controls.Add(this.customerDeployedOption);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.serverHostedOption);
			this.Controls.Add(this.configOptionsGroup);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.languageCombo);
			this.Controls.Add(this.cryptoLicLocLabel);
			this.Controls.Add(this.locationLabel);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.cryptloLicFolderTextBox);
			this.Name = StringLookup.GetString(86509);
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringLookup.GetString(84932);
			this.Load += new System.EventHandler(this.LicenseGeneratorForm2_Load);
			this.configOptionsGroup.ResumeLayout(false);
			this.configOptionsGroup.PerformLayout();
			this.customerDeployedGroup.ResumeLayout(false);
			this.customerDeployedGroup.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
        }
		#endregion
	}
}
