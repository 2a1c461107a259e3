using LogicNP.CryptoLicensing;

namespace App
{
    partial class LicenseGeneratorForm
    {
        void RebuildPluginLists()
        {
            try
            {
                formatComboBox.Items.Clear();
                codeTypeComboBox.Items.Clear();
                ModeComboBox.Items.Clear();
                backupComboBox.Items.Clear();

                LicenseItem activeUserDataItem = null;
                LicenseItem activeSettingsItem = null;
                LicenseItem activeDataExchangeItem = null;
                LicenseItem activeDBWorkerItem = null;

                foreach (LicenseItem pluginItem in Generator.Classes)
                {
                    try
                    {
                        if (pluginItem.Plugin is CryptoLicenseGeneratorUserDataPlugin)
                        {
                            CryptoLicenseGeneratorUserDataPlugin plugin = pluginItem.Plugin as CryptoLicenseGeneratorUserDataPlugin;
                            if (plugin.GetUserDataUI() != null)
                            {
                                formatComboBox.Items.Add(pluginItem);
                                if (pluginItem.Plugin == Generator.ActiveUserDataPlugin) activeUserDataItem = pluginItem;
                            }
                        }
                        else if (pluginItem.Plugin is CryptoLicenseGeneratorSettingsPlugin)
                        {
                            CryptoLicenseGeneratorSettingsPlugin plugin = pluginItem.Plugin as CryptoLicenseGeneratorSettingsPlugin;
                            if (plugin.GetSettingsUI() != null)
                            {
                                codeTypeComboBox.Items.Add(pluginItem);
                                if (pluginItem.Plugin == Generator.ActiveSettingsPlugin) activeSettingsItem = pluginItem;
                            }
                        }
                        else if (pluginItem.Plugin is ConfigurablePluginBase)
                        {
                            ConfigurablePluginBase plugin = pluginItem.Plugin as ConfigurablePluginBase;
                            if (plugin.CreateConfigControl() != null)
                            {
                                ModeComboBox.Items.Add(pluginItem);
                                if (pluginItem.Plugin == Generator.ActiveDataExchangePlugin) activeDataExchangeItem = pluginItem;
                            }
                        }
                        else if (pluginItem.Plugin is CryptoLicenseGeneratorDBWorkerPlugin)
                        {
                            CryptoLicenseGeneratorDBWorkerPlugin plugin = pluginItem.Plugin as CryptoLicenseGeneratorDBWorkerPlugin;
                            if (plugin.GetDBWorker() != null)
                            {
                                backupComboBox.Items.Add(pluginItem);
                                if (pluginItem.Plugin == Generator.ActiveDBWorkerPlugin) activeDBWorkerItem = pluginItem;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (activeUserDataItem != null)
                    formatComboBox.SelectedItem = activeUserDataItem;
                else if (formatComboBox.Items.Count > 0)
                    formatComboBox.SelectedIndex = 0;
                if (activeSettingsItem != null)
                    codeTypeComboBox.SelectedItem = activeSettingsItem;
                else if (codeTypeComboBox.Items.Count > 0)
                    codeTypeComboBox.SelectedIndex = 0;
                if (activeDataExchangeItem != null)
                    ModeComboBox.SelectedItem = activeDataExchangeItem;
                else if (ModeComboBox.Items.Count > 0)
                    ModeComboBox.SelectedIndex = 0;
                if (activeDBWorkerItem != null)
                    backupComboBox.SelectedItem = activeDBWorkerItem;
                else if (backupComboBox.Items.Count > 0)
                    backupComboBox.SelectedIndex = 0;
            }
            catch
            {
            }
        }

        void ShowUserDataPlugin(CryptoLicenseGeneratorUserDataPlugin plugin)
        {
            try
            {
                System.Windows.Forms.Control uctl = plugin.GetUserDataUI();
                if (uctl != null)
                {
                    optionsPanel.Controls.Clear();
                    optionsPanel.Controls.Add(uctl);
                    uctl.Dock = System.Windows.Forms.DockStyle.Fill;
                    uctl.Visible = true;
                }
                Generator.ActiveUserDataPlugin = plugin;
                Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        void ShowSettingsPlugin(CryptoLicenseGeneratorSettingsPlugin plugin)
        {
            try
            {
                System.Windows.Forms.Control uctl = plugin.GetSettingsUI();
                if (uctl != null)
                {
                    detailsPanel.Controls.Clear();
                    detailsPanel.Controls.Add(uctl);
                    uctl.Dock = System.Windows.Forms.DockStyle.Fill;
                    uctl.Visible = true;
                }
                Generator.ActiveSettingsPlugin = plugin;
                Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        void ExportLicenseFile(object sender, System.EventArgs e)
        {
            try
            {
                if (CryptoLicenseGenerator.IsEvaluation())
                    throw new LicenseGeneratorForm.GeneratorException(StringLookup.GetString(1803));

                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Filter = string.Format(StringLookup.GetString(2329), StringLookup.GetString(2442));
                if (sfd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    SaveLicenseFile(sfd.FileName);
            }
            catch (System.Exception ex)
            {
                ShowError(ex, StringLookup.GetString(2033), "");
            }
        }

        void OnUserDataPluginSelected(object sender, System.EventArgs e)
        {
            LicenseItem selectedItem = formatComboBox.SelectedItem as LicenseItem;
            ShowUserDataPlugin(selectedItem.Plugin as CryptoLicenseGeneratorUserDataPlugin);
        }

        void OnSettingsPluginSelected(object sender, System.EventArgs e)
        {
            LicenseItem selectedItem = codeTypeComboBox.SelectedItem as LicenseItem;
            ShowSettingsPlugin(selectedItem.Plugin as CryptoLicenseGeneratorSettingsPlugin);
        }

        void OnExpiryEnabledChanged(object sender, System.EventArgs e)
        {
            expiryPicker.Enabled =
                validateButton.Enabled =
                    autoSaveCheckBox.Checked;
        }

        void OnFloatingCheckedChanged(object sender, System.EventArgs e)
        {
            OutputBox.Enabled =
                cancelButton.Enabled =
                    showHintsCheckBox.Checked;
        }

        void OnNoOperation(object sender, System.EventArgs e)
        {
        }

        void CreateProfile(object sender, System.EventArgs e)
        {
            try
            {
                if (!CryptoLicenseGenerator.IsFeatureLicensed(Feature.Profiles))
                {
                    System.Windows.Forms.DialogResult result2 = System.Windows.Forms.MessageBox.Show(StringLookup.GetString(40083), StringLookup.GetString(211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                Profile activeProfile = Generator.GetActiveProfile();

                string profileName = Dialogs.GetUserInput(
                    StringLookup.GetString(40215),
                    activeProfile != null ? StringLookup.GetString(40283) + activeProfile.Name : StringLookup.GetString(40260));
                if (profileName != null)
                {
                    int profileCount = Generator.Profiles.Count;
                    Profile newProfile = Generator.AddNewProfile(profileName);
                    Generator.NotifySettingsChanged();
                    CopyFormToLicense(newProfile.License);
                    Generator.SetActiveProfile(newProfile);
                    RefreshProfileList(profileCount);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(StringLookup.GetString(40300) + ex.Message, StringLookup.GetString(211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        void RefreshProfileList(int selectedIndex)
        {
            try
            {
                productComboBox.Items.Clear();

                foreach (Profile profile in Generator.Profiles)
                {
                    productComboBox.Items.Add(profile);
                }

                if (selectedIndex < productComboBox.Items.Count)
                    productComboBox.SelectedIndex = selectedIndex;

                WireUpEventHandlers();
            }
            catch
            {
            }
        }

        void ShowContextMenu(object sender, System.EventArgs e)
        {
            listContextMenu.Show(copyButton, 0, copyButton.Height);
        }

        void OnProfileTabEnter(object sender, System.EventArgs e)
        {
            try
            {
                if (Generator.Profiles.Count == 0)
                    CreateProfile(this, null);

                ApplySelectedProfile();
            }
            catch
            {
            }
        }

        void ApplySelectedProfile()
        {
            Profile profile = productComboBox.SelectedItem as Profile;
            CopyFormToLicense(profile.License);
            Generator.SetActiveProfile(profile);
            Generator.NotifySettingsChanged();
        }

        void CopyFormToLicense(LogicNP.CryptoLicensing.CryptoLicense license)
        {
            license.FeatureBits = GetCheckedBits();

            if (serialCheckBox.Checked)
            {
                try
                {
                    license.ID = long.Parse(serialEntryBox.Text);
                }
                catch
                {
                    throw new System.Exception(StringLookup.GetString(40317));
                }
            }

            license.DateExpires = autoSaveCheckBox.Checked ? expiryPicker.Value : System.DateTime.MaxValue;

            try
            {
                if (showHintsCheckBox.Checked)
                {
                    if (license is CryptoLicenseGenerator)
                    {
                        byte[] bytes = null;
                        if (!string.IsNullOrEmpty(OutputBox.Text))
                        {
                            if (MachineCodeFormat == ControlTheme.Base64)
                            {
                                bytes = System.Convert.FromBase64String(OutputBox.Text);
                                if (bytes == null || bytes.Length == 0) throw new System.Exception();
                            }
                            else if (MachineCodeFormat == ControlTheme.Base32)
                            {
                                bytes = Helpers.FromBase32(OutputBox.Text);
                                if (bytes == null || bytes.Length == 0) throw new System.Exception();
                            }
                            else if (MachineCodeFormat == ControlTheme.Ascii)
                            {
                                bytes = System.Text.Encoding.UTF8.GetBytes(OutputBox.Text);
                                if (bytes == null || bytes.Length == 0) throw new System.Exception();
                            }
                        }
                        license.MachineCode = bytes;
                    }
                    else
                        license.MachineCode = new byte[1];
                }
                else
                    license.MachineCode = null;
            }
            catch
            {
                throw new System.Exception(StringLookup.GetString(40457));
            }

            try
            {
                if (startupCheckBox.Checked)
                {
                    if (license is CryptoLicenseGenerator)
                    {
                        byte[] bytes = null;
                        if (ServerMachineCodeFormat == ControlTheme.Base64)
                        {
                            bytes = System.Convert.FromBase64String(InputBox.Text);
                            if (bytes == null || bytes.Length == 0) throw new System.Exception();
                        }
                        else if (ServerMachineCodeFormat == ControlTheme.Base32)
                        {
                            bytes = Helpers.FromBase32(InputBox.Text);
                            if (bytes == null || bytes.Length == 0) throw new System.Exception();
                        }
                        else if (ServerMachineCodeFormat == ControlTheme.Ascii)
                        {
                            bytes = System.Text.Encoding.UTF8.GetBytes(InputBox.Text);
                            if (bytes == null || bytes.Length == 0) throw new System.Exception();
                        }
                        license.LicenseServerMachineCode = bytes;
                    }
                    else
                        license.LicenseServerMachineCode = new byte[1];
                }
                else
                    license.LicenseServerMachineCode = null;
            }
            catch
            {
                throw new System.Exception(StringLookup.GetString(40749));
            }

            license.ValidAtDesignTime = ownerCheckBox.Checked;
            license.ValidAtRunTime = mailCheckBox.Checked;
            license.HasSeparateRuntimeLicense = ownerCheckBox.Checked && printCheckBox.Checked;

            string explStr = null;
            if (cacheCheckBox.Checked)
                explStr = userNameTextBox.Text;

            license.ExplicitRunTimeLicenseCode = explStr;
            license.MaxActivations = useDashesCheckBox.Checked ? (short)groupLengthUpDown.Value : (short)32767;
            license.ActivationsAreFloating = includeLettersCheckBox.Checked;

            if (strictCheckBox.Checked && strictCheckBox.Enabled)
                license.FloatingLeasePeriod = Helpers.ToLeasePeriod((int)retryUpDown.Value, (FloatingLeaseUnit)regionComboBox.SelectedIndex);
            else
                license.FloatingLeasePeriod = new System.TimeSpan(0);

            license.MaxUsageDays = groupSeparatorCheckBox.Checked ? (short)minLengthUpDown.Value : (short)32767;
            license.MaxUniqueUsageDays = uppercaseCheckBox.Checked ? (short)maxLengthUpDown.Value : (short)32767;
            license.MaxExecutions = includeDigitsCheckBox.Checked ? (short)prefixLengthUpDown.Value : (short)32767;
            license.MaxInstances = offlineCheckBox.Checked ? (short)offlineDaysUpDown.Value : (short)32767;
            license.MaxRuntime = trialCheckBox.Checked ? (short)trialDaysUpDown.Value : (short)32767;
            license.MaxCumulativeRuntime = expiryCheckBox.Checked ? (short)expiryDaysUpDown.Value : (short)32767;
            license.NumberOfUsers = maxUsersCheckBox.Checked ? (short)maxUsersUpDown.Value : (short)32767;
            license.NotifyServiceOnValidation = reportCheckBox.Checked;

            if (fallbackCheckBox.Checked || proxyCheckBox.Checked || silentCheckBox.Checked || logCheckBox.Checked || debugCheckBox.Checked || netCheckBox.Checked)
            {
                System.Reflection.AssemblyName siAsmName = new System.Reflection.AssemblyName();

                if (fallbackCheckBox.Checked)
                    siAsmName.Name = productIdTextBox.Text;

                try
                {
                    int major = int.MaxValue;
                    int minor = int.MaxValue;
                    int build = int.MaxValue;
                    int revision = int.MaxValue;

                    if (proxyCheckBox.Checked)
                        major = int.Parse(ownerTextBox.Text);
                    if (silentCheckBox.Checked)
                        minor = int.Parse(hardwareTextBox.Text);
                    if (logCheckBox.Checked)
                        build = int.Parse(emailTextBox.Text);
                    if (debugCheckBox.Checked)
                        revision = int.Parse(phoneTextBox.Text);

                    siAsmName.Version = new System.Version(major, minor, build, revision);
                }
                catch
                {
                    throw new System.Exception(StringLookup.GetString(41073));
                }

                if (netCheckBox.Checked)
                {
                    try
                    {
                        byte[] pk = Helpers.HexToBytes(addressTextBox.Text);
                        if (pk.Length != 8) throw new System.Exception();
                        siAsmName.SetPublicKeyToken(pk);
                    }
                    catch
                    {
                        throw new System.Exception(StringLookup.GetString(41229));
                    }
                }

                license.HostAssemblyName = siAsmName;
            }
            else
                license.HostAssemblyName = null;

            license.PerformHostAssemblyStrongNameVerification = lockCheckBox.Checked;
            license.EnableTamperChecking = signatureCheckBox.Checked;
            license.EnableAntiDebuggerProtection = exportCheckBox.Checked;
            license.AllowedDomains = logTextBox.Text;
            license.HasProfileName = verboseCheckBox.Checked;
            license.DetectDateRollback = autoRenewCheckBox.Checked;
            license.VerifyLocalTimeWithService = emailCheckBox.Checked;
            license.PerformCryptoLicensingModuleStrongNameVerification = notesCheckBox.Checked;
            if (historyCheckBox.Checked && historyCheckBox.Enabled)
                license.FloatingHeartBeatInterval = (int)historyUpDown.Value;
            else
                license.FloatingHeartBeatInterval = 0;
            license.DisallowInRemoteSession = backupCheckBox.Checked;
        }

        void RemoveSelectedProfile(object sender, System.EventArgs e)
        {
            try
            {
                Profile profile = productComboBox.SelectedItem as Profile;
                Generator.SetActiveProfile(profile);
                PopulateFromLicense(Generator);
                OutputBox.Text = string.Empty;
                InputBox.Text = string.Empty;
            }
            catch
            {
            }
        }
    }
}
