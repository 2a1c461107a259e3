using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// The handlers that the designer wires and the helpers that the form's other files call.
	/// </summary>
	internal partial class LicenseGeneratorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// A refusal that the form shows to the user as it is.
		/// </summary>
		internal class GeneratorException : Exception
		{
			internal GeneratorException(string message) : base(message)
			{
			}
		}

		#region Form
		private void OnMainFormLoad(object sender, EventArgs e)
		{
			HelpTips = hintTips;
			Settings.LoadSettings();
			InitializeToolTips();
			LoadProject();
			// Applied after LoadProject, which clears the code box.
			if (!string.IsNullOrEmpty(InitialSerial))
				serialTextBox.Text = InitialSerial;
		}

		private void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			Settings.SaveSettings();
			if (licenseValidator != null)
				licenseValidator.Dispose();
		}

		/// <summary>
		/// The wait cursor lasts until the form next waits for input.
		/// </summary>
		private void SetBusy(bool busy)
		{
			Cursor.Current = busy ? Cursors.WaitCursor : Cursors.Default;
		}

		private void UpdateControls()
		{
			UpdateLicenseSettingsState(this, null);
			WireUpEventHandlers();
		}

		/// <summary>
		/// The menu items that depend on the selected profile and feature.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			UpdateProfileButtons(sender, null);
			UpdateFeatureMenuState(sender, null);
		}

		private void ShowError(Exception ex, string prefix, string suffix)
		{
			MessageBox.Show(prefix + ex.Message + suffix, StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion

		#region Generate and validate
		/// <summary>
		/// Shows the codes of the last generation, one per line, in the code box.
		/// </summary>
		private void ShowGenerationResult()
		{
			string[] codes = new string[Generator.CodesToGenerate];
			for (int i = 0; i < codes.Length; i++)
			{
				Generator.CurrentCodeIndex = i;
				codes[i] = Generator.ReplacePlaceholders("{LicenseCode}");
			}
			serialTextBox.Text = string.Join(ErrorMessages.NewLine, codes);
			resultLabel.Text = string.Empty;
		}

		private void SaveLicenseFile(string fileName)
		{
			File.WriteAllText(fileName, serialTextBox.Text);
		}

		private void OnNextButtonClick(object sender, EventArgs e)
		{
			if (serialTextBox.Text.Length > 0)
				Clipboard.SetText(serialTextBox.Text);
		}

		private void OnBackButtonClick(object sender, EventArgs e)
		{
			ExportLicenseFile(sender, e);
		}
		#endregion

		#region Menus shown by buttons
		private void OnTestButtonClick(object sender, EventArgs e)
		{
			resultContextMenu.Show(testButton, 0, testButton.Height);
		}

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			closeContextMenu.Show(cancelButton, 0, cancelButton.Height);
		}

		private void OnExitButtonClick(object sender, EventArgs e)
		{
			startupContextMenu.Show(exitButton, 0, exitButton.Height);
		}

		private void OnActivateButtonClick(object sender, EventArgs e)
		{
			activationContextMenu.Show(activateButton, 0, activateButton.Height);
		}

		private void OnInstallButtonClick(object sender, EventArgs e)
		{
			OnProfileTabEnter(sender, e);
		}
		#endregion

		#region Machine code text forms
		private void OnCloseMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			closeOneItem.Checked = MachineCodeFormat == ControlTheme.Base64;
			closeAllItem.Checked = MachineCodeFormat == ControlTheme.Base32;
			logItem.Checked = MachineCodeFormat == ControlTheme.Ascii;
		}

		private void OnCloseOneItemClick(object sender, EventArgs e)
		{
			MachineCodeFormat = ControlTheme.Base64;
		}

		private void OnCloseAllItemClick(object sender, EventArgs e)
		{
			MachineCodeFormat = ControlTheme.Base32;
		}

		private void OnLogItemClick(object sender, EventArgs e)
		{
			MachineCodeFormat = ControlTheme.Ascii;
		}

		private void OnStartupMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			startupAddItem.Checked = ServerMachineCodeFormat == ControlTheme.Base64;
			startupRemoveItem.Checked = ServerMachineCodeFormat == ControlTheme.Base32;
			clearLogItem.Checked = ServerMachineCodeFormat == ControlTheme.Ascii;
		}

		private void OnStartupAddItemClick(object sender, EventArgs e)
		{
			ServerMachineCodeFormat = ControlTheme.Base64;
		}

		private void OnStartupRemoveItemClick(object sender, EventArgs e)
		{
			ServerMachineCodeFormat = ControlTheme.Base32;
		}

		private void OnClearLogItemClick(object sender, EventArgs e)
		{
			ServerMachineCodeFormat = ControlTheme.Ascii;
		}
		#endregion

		#region Features
		private void OnRegisterItemClick(object sender, EventArgs e)
		{
			for (int i = 0; i < productsList.Items.Count; i++)
				productsList.SetItemChecked(i, true);
		}

		private void OnUnregisterItemClick(object sender, EventArgs e)
		{
			for (int i = 0; i < productsList.Items.Count; i++)
				productsList.SetItemChecked(i, false);
		}
		#endregion

		#region Enabled states
		private void OnMaxUsersCheckedChanged(object sender, EventArgs e)
		{
			UpdateNumberOfUsersState(sender, e);
		}

		private void UpdateNumberOfUsersState(object sender, EventArgs e)
		{
			maxUsersUpDown.Enabled = maxUsersCheckBox.Checked;
		}

		private void OnOfflineCheckedChanged(object sender, EventArgs e)
		{
			UpdateOfflineDaysState(sender, e);
		}

		private void UpdateOfflineDaysState(object sender, EventArgs e)
		{
			offlineDaysUpDown.Enabled = offlineCheckBox.Checked;
		}

		private void OnTrialCheckedChanged(object sender, EventArgs e)
		{
			UpdateTrialDaysState(sender, e);
		}

		private void UpdateTrialDaysState(object sender, EventArgs e)
		{
			trialDaysUpDown.Enabled = trialCheckBox.Checked;
		}

		private void OnExpiryCheckedChanged(object sender, EventArgs e)
		{
			UpdateCumulativeRuntimeState(sender, e);
		}

		private void UpdateCumulativeRuntimeState(object sender, EventArgs e)
		{
			expiryDaysUpDown.Enabled = expiryCheckBox.Checked;
		}

		private void OnSerialCheckedChanged(object sender, EventArgs e)
		{
			UpdateIdState(sender, e);
		}

		private void UpdateIdState(object sender, EventArgs e)
		{
			serialEntryBox.Enabled = serialCheckBox.Checked;
		}

		private void UpdateMachineCodeState(object sender, EventArgs e)
		{
			OnFloatingCheckedChanged(sender, e);
		}

		/// <summary>
		/// The lease period, the heart beat and the license server machine code belong to
		/// floating activations.
		/// </summary>
		private void OnIncludeLettersCheckedChanged(object sender, EventArgs e)
		{
			strictCheckBox.Enabled = historyCheckBox.Enabled = startupCheckBox.Enabled =
				includeLettersCheckBox.Checked && includeLettersCheckBox.Enabled;
		}

		private void OnIncludeLettersEnabledChanged(object sender, EventArgs e)
		{
			OnIncludeLettersCheckedChanged(sender, e);
		}

		private void OnStrictCheckedChanged(object sender, EventArgs e)
		{
			UpdateFloatingLeaseState(sender, e);
		}

		private void OnStrictEnabledChanged(object sender, EventArgs e)
		{
			UpdateFloatingLeaseState(sender, e);
		}

		private void UpdateFloatingLeaseState(object sender, EventArgs e)
		{
			retryUpDown.Enabled = regionComboBox.Enabled = strictCheckBox.Checked && strictCheckBox.Enabled;
		}

		private void OnHistoryCheckedChanged(object sender, EventArgs e)
		{
			UpdateHeartBeatState(sender, e);
		}

		private void OnHistoryEnabledChanged(object sender, EventArgs e)
		{
			UpdateHeartBeatState(sender, e);
		}

		private void UpdateHeartBeatState(object sender, EventArgs e)
		{
			historyUpDown.Enabled = historyLabel.Enabled = historyCheckBox.Checked && historyCheckBox.Enabled;
		}

		private void OnStartupCheckedChanged(object sender, EventArgs e)
		{
			UpdateServerMachineCodeState(sender, e);
		}

		private void OnStartupEnabledChanged(object sender, EventArgs e)
		{
			UpdateServerMachineCodeState(sender, e);
		}

		private void UpdateServerMachineCodeState(object sender, EventArgs e)
		{
			InputBox.Enabled = exitButton.Enabled = startupCheckBox.Checked && startupCheckBox.Enabled;
		}

		/// <summary>
		/// The explicit run-time code belongs to a separate run-time license.
		/// </summary>
		private void OnPrintCheckedChanged(object sender, EventArgs e)
		{
			UpdateSeparateRuntimeState(sender, e);
		}

		private void OnPrintEnabledChanged(object sender, EventArgs e)
		{
			UpdateSeparateRuntimeState(sender, e);
		}

		private void UpdateSeparateRuntimeState(object sender, EventArgs e)
		{
			cacheCheckBox.Enabled = printCheckBox.Checked && printCheckBox.Enabled;
		}

		private void OnCacheCheckedChanged(object sender, EventArgs e)
		{
			UpdateRuntimeCodeState(sender, e);
		}

		private void OnCacheEnabledChanged(object sender, EventArgs e)
		{
			UpdateRuntimeCodeState(sender, e);
		}

		private void UpdateRuntimeCodeState(object sender, EventArgs e)
		{
			userNameTextBox.Enabled = cacheCheckBox.Checked && cacheCheckBox.Enabled;
		}

		private void OnFallbackCheckedChanged(object sender, EventArgs e)
		{
			UpdateHostAssemblyState(sender, e);
		}

		private void UpdateHostAssemblyState(object sender, EventArgs e)
		{
			productIdTextBox.Enabled = fallbackCheckBox.Checked;
		}

		private void OnProxyCheckedChanged(object sender, EventArgs e)
		{
			UpdateMajorVersionState(sender, e);
		}

		private void UpdateMajorVersionState(object sender, EventArgs e)
		{
			ownerTextBox.Enabled = proxyCheckBox.Checked;
		}

		private void OnSilentCheckedChanged(object sender, EventArgs e)
		{
			UpdateMinorVersionState(sender, e);
		}

		private void UpdateMinorVersionState(object sender, EventArgs e)
		{
			hardwareTextBox.Enabled = silentCheckBox.Checked;
		}

		private void OnLogCheckedChanged(object sender, EventArgs e)
		{
			UpdateBuildVersionState(sender, e);
		}

		private void UpdateBuildVersionState(object sender, EventArgs e)
		{
			emailTextBox.Enabled = logCheckBox.Checked;
		}

		private void OnDebugCheckedChanged(object sender, EventArgs e)
		{
			UpdateRevisionState(sender, e);
		}

		private void UpdateRevisionState(object sender, EventArgs e)
		{
			phoneTextBox.Enabled = debugCheckBox.Checked;
		}

		private void OnNetCheckedChanged(object sender, EventArgs e)
		{
			UpdatePublicKeyTokenState(sender, e);
		}

		private void UpdatePublicKeyTokenState(object sender, EventArgs e)
		{
			addressTextBox.Enabled = netCheckBox.Checked;
		}

		// The allowed domains box and the module verification box have no control that depends
		// on them.
		private void UpdateDomainsState(object sender, EventArgs e)
		{
		}

		private void UpdateModuleVerificationState(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Fills the host assembly fields from an assembly that the user picks.
		/// </summary>
		private void OnSignButtonClick(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog ofd = new OpenFileDialog();
				if (ofd.ShowDialog(this) != DialogResult.OK)
					return;
				AssemblyName an = AssemblyName.GetAssemblyName(ofd.FileName);
				fallbackCheckBox.Checked = proxyCheckBox.Checked = silentCheckBox.Checked = logCheckBox.Checked = debugCheckBox.Checked = true;
				productIdTextBox.Text = an.Name;
				ownerTextBox.Text = an.Version.Major.ToString();
				hardwareTextBox.Text = an.Version.Minor.ToString();
				emailTextBox.Text = an.Version.Build.ToString();
				phoneTextBox.Text = an.Version.Revision.ToString();
				byte[] token = an.GetPublicKeyToken();
				netCheckBox.Checked = !Helpers.IsNullOrEmpty(token);
				addressTextBox.Text = netCheckBox.Checked ? Helpers.ToTokenString(token) : string.Empty;
			}
			catch (Exception ex)
			{
				ShowError(ex, string.Empty, string.Empty);
			}
		}
		#endregion

		#region User data and plugins
		private void UpdateUserFieldStates()
		{
			companyTextBox.Enabled = notesTextBox.Enabled = backupComboBox.Enabled = rememberCheckBox.Checked;
		}

		private void OnRememberCheckedChanged(object sender, EventArgs e)
		{
			Generator.UserFields.AddToDatabase = rememberCheckBox.Checked;
			Generator.NotifySettingsChanged();
			UpdateUserFieldStates();
		}

		private void OnCompanyTextChanged(object sender, EventArgs e)
		{
			Generator.UserFields.Company = companyTextBox.Text;
			Generator.NotifySettingsChanged();
		}

		private void OnNotesTextChanged(object sender, EventArgs e)
		{
			Generator.UserFields.Notes = notesTextBox.Text;
			Generator.NotifySettingsChanged();
		}

		private void OnBackupSelected(object sender, EventArgs e)
		{
			LicenseItem selectedItem = backupComboBox.SelectedItem as LicenseItem;
			Generator.ActiveDBWorkerPlugin = selectedItem.Plugin;
			Generator.NotifySettingsChanged();
		}

		private void OnModeSelected(object sender, EventArgs e)
		{
			try
			{
				LicenseItem selectedItem = ModeComboBox.SelectedItem as LicenseItem;
				Control uctl = ((ConfigurablePluginBase)selectedItem.Plugin).CreateConfigControl();
				if (uctl != null)
				{
					aboutPanel.Controls.Clear();
					aboutPanel.Controls.Add(uctl);
					uctl.Dock = DockStyle.Fill;
					uctl.Visible = true;
				}
				Generator.ActiveDataExchangePlugin = selectedItem.Plugin;
				Generator.NotifySettingsChanged();
			}
			catch
			{
			}
		}
		#endregion

		#region Other screens
		private void OnEditMenuItemClick(object sender, EventArgs e)
		{
			Generator = new CryptoLicenseGenerator();
			LoadProject();
		}

		private void OnPrintPreviewItemClick(object sender, EventArgs e)
		{
			using (MainForm form = new MainForm())
			{
				form.LicenseGenerator = Generator;
				form.ShowDialog(this);
			}
			LoadProject();
		}

		private void OnImportFromItemClick(object sender, EventArgs e)
		{
			using (LicenseGeneratorForm2 form = new LicenseGeneratorForm2())
			{
				form.LicenseGenerator = Generator;
				form.ShowDialog(this);
			}
		}

		/// <summary>
		/// Import/export (Ctrl+K): the save page writes newly generated codes to its file, the
		/// open page imports the machine codes of a file or takes the machine code entered.
		/// </summary>
		private void OnReportsItemClick(object sender, EventArgs e)
		{
			using (ImportForm form = new ImportForm(this, ImportFlags.KeyFilePage | ImportFlags.TransferPage | ImportFlags.AutoSelectPage))
			{
				if (form.ShowDialog(this) != DialogResult.OK) return;
				try
				{
					if (form.Tabs.SelectedTab == form.SavePage) File.WriteAllText(form.PathBox.Text, Generator.Generate());
					else if (File.Exists(form.SelectedPath)) Settings.ImportMachineCodes(form.SelectedPath);
					else Generator.MachineCodeAsString = form.SelectedPath;
				}
				catch (Exception ex)
				{
					ShowError(ex, form.Tabs.SelectedTab == form.SavePage ? ErrorMessages.ExportErrorPrefix : string.Empty, string.Empty);
				}
			}
		}

		/// <summary>
		/// The license settings of the selected profile; the bottom row's button with the
		/// view_license_settings icon opens them too.
		/// </summary>
		private void OnSendItemClick(object sender, EventArgs e)
		{
			Profile profile = productComboBox.SelectedItem as Profile;
			if (profile == null)
				return;
			using (LicenseSettingsForm form = new LicenseSettingsForm())
			{
				form.licenseGenerator = Generator;
				form.LicenseProfile = profile;
				form.ShowDialog(this);
			}
		}

		private void OnUpdateButtonClick(object sender, EventArgs e)
		{
			OnSendItemClick(sender, e);
		}

		private void OnCloseItemClick(object sender, EventArgs e)
		{
			hintTips.Active = closeItem.Checked;
		}

		private void OnMailItemClick(object sender, EventArgs e)
		{
			Help.ShowHelp(this, Path.Combine(Application.StartupPath, ProductConstants.HelpFileName));
		}

		private void OnPrintDirectItemClick(object sender, EventArgs e)
		{
			MessageBox.Show(ProductConstants.ProductTitle + ErrorMessages.NewLine + ProductConstants.BuildNumber, StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void OnImportItemClick(object sender, EventArgs e)
		{
			OpenPage(ProductConstants.OrderPageUrl);
		}

		private void OnIconItemClick(object sender, EventArgs e)
		{
			OpenPage(ProductConstants.ProductPageUrl);
		}

		private void OnTestAllItemClick(object sender, EventArgs e)
		{
			OpenPage(ProductConstants.SupportPageUrl);
		}

		private void OnReportItemClick(object sender, EventArgs e)
		{
			OpenPage(ProductConstants.DemoPageUrl);
		}

		private static void OpenPage(string url)
		{
			try
			{
				Process.Start(url);
			}
			catch
			{
			}
		}

		private void OnExportAsItemClick(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		#region Project file
		/// <summary>
		/// Open (Ctrl+O): a project file read into a new generator.
		/// </summary>
		private void OnViewMenuItemClick(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			if (ofd.ShowDialog(this) == DialogResult.OK)
				OpenProject(ofd.FileName);
		}

		/// <summary>
		/// Open again (Ctrl+Shift+O): the most recent project, read from its file again.
		/// </summary>
		private void OnRefreshItemClick(object sender, EventArgs e)
		{
			if (Settings.RecentEntries.Count > 0)
				OpenProject(Settings.RecentEntries[0]);
		}

		private void OpenProject(string path)
		{
			try
			{
				CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
				generator.Load(path);
				Generator = generator;
				LoadProject();
			}
			catch (Exception ex)
			{
				ShowError(ex, string.Format(ErrorMessages.CannotOpenProjectFormat, path), string.Empty);
			}
		}

		/// <summary>
		/// Save (Ctrl+S): to the project file, asking for one when the project has none yet.
		/// </summary>
		private void OnHelpMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				string path = Generator.ProjectFilePath;
				if (path == null)
				{
					SaveFileDialog sfd = new SaveFileDialog();
					if (sfd.ShowDialog(this) != DialogResult.OK)
						return;
					path = sfd.FileName;
				}
				Generator.Save(path);
				Settings.TrackFile(path);
				ShowWarnings = false;
				RefreshTitle();
			}
			catch (Exception ex)
			{
				ShowError(ex, ErrorMessages.CannotSaveProject + ErrorMessages.NewLine + ErrorMessages.NewLine, string.Empty);
			}
		}
		#endregion

		#region Handlers that nothing in the program gives work
		private void OnPrintSetupDropDownOpening(object sender, EventArgs e) { }
		private void OnAboutItemClick(object sender, EventArgs e) { }
		private void OnExportDropDownOpening(object sender, EventArgs e) { }
		private void OnPrintItemClick(object sender, EventArgs e) { }
		private void OnUpdateItemClick(object sender, EventArgs e) { }
		private void OnExitItemClick(object sender, EventArgs e) { }
		private void OnActivationMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) { }
		private void OnActivateItemClick(object sender, EventArgs e) { }
		private void OnDeactivateItemClick(object sender, EventArgs e) { }
		private void OnOfflineItemClick(object sender, EventArgs e) { }
		private void OnStatusItemClick(object sender, EventArgs e) { }
		private void OnDetailsItemClick(object sender, EventArgs e) { }
		private void OnStartupToggleItemClick(object sender, EventArgs e) { }
		private void OnSerialTextChanged(object sender, EventArgs e) { }
		private void OnSerialKeyDown(object sender, KeyEventArgs e) { }
		private void OnSerialEntryTextChanged(object sender, EventArgs e) { }
		private void OnUserNameTextChanged(object sender, EventArgs e) { }
		private void OnHistoryLabelClick(object sender, EventArgs e) { }
		private void OnHistoryValueChanged(object sender, EventArgs e) { }
		private void OnRetryValueChanged(object sender, EventArgs e) { }
		private void OnRegionSelected(object sender, EventArgs e) { }
		private void OnHintPopup(object sender, PopupEventArgs e) { }
		private void OnCloseButtonClick(object sender, EventArgs e) { }
		private void OnApplyButtonClick(object sender, EventArgs e) { }
		private void OnFeatureTreeAfterSelect(object sender, TreeViewEventArgs e) { }
		private void OnRefreshButtonClick(object sender, EventArgs e) { }
		private void OnResetButtonClick(object sender, EventArgs e) { }
		private void OnBrowseButtonClick(object sender, EventArgs e) { }
		#endregion
	}
}
