/*
 * Loads a CryptoLicensing license into the license generator form and handles the form's profile,
 * feature-list, menu and expiry-preset events. PopulateFromLicense copies each license field into
 * a pair of controls: a checkbox saying whether the field is set, and a box holding its value, or
 * a default when the field is absent. The Update*State handlers then enable or disable value boxes
 * from those checkboxes, and WireUpEventHandlers runs them all in one pass. Profile and feature
 * edits change the Generator's Profiles and FeatureNames collections, then rebuild the bound
 * lists. The initialized flag is shared with the design-time and run-time check handlers so that
 * loading a license does not raise their error dialog.
 */
namespace App {
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Text;
    using System.Reflection;

    using LogicNP.CryptoLicensing;

    internal partial class LicenseGeneratorForm : System.Windows.Forms.Form {
        /// <summary>
        /// Each optional field is tested against license.FieldFlags, or ExtendedFlags for the
        /// server machine code. A set flag ticks the paired checkbox and copies the value. A clear
        /// flag unticks it and puts in a fixed default, so a field absent from one license never
        /// keeps a value left over from a previously shown license.
        /// </summary>
        private void PopulateFromLicense(LogicNP.CryptoLicensing.CryptoLicense license) {
            // Display the feature bits
            SetCheckedBits(license.FeatureBits);

            // Is ID specified?
            long id;
            // The ID read is wrapped in a catch-all, so any exception from reading it leaves
            // serialEntryBox unchanged. An ID of 0 is shown as a looked-up string rather than the
            // digit.
            if ((license.FieldFlags & LicenseFieldFlags.ID) != 0) {
                try {
                    id = license.ID;
                    if (id == 0) serialEntryBox.Text = StringLookup.GetString(41314);
                    else serialEntryBox.Text = id.ToString();
                }
                catch { }
            }

            // Is expiration date specified?
            if ((license.FieldFlags & LicenseFieldFlags.DateExpires) != 0) {
                // With an expiry date set, the picker shows that date. Without one, it falls back
                // to one month from now, so it always holds a usable date.
                autoSaveCheckBox.Checked = true;
                expiryPicker.Value = license.DateExpires;
            }
            else {
                autoSaveCheckBox.Checked = false;
                expiryPicker.Value = DateTime.Now.AddMonths(1);
            }

            // Is machine code specified?
            if ((license.FieldFlags & LicenseFieldFlags.MachineCode) != 0) {
                // The machine code bytes are turned into text in one of three forms, and the flag
                // alone decides the checkbox.
                showHintsCheckBox.Checked = true;

                // MachineCodeFormat picks the text form used for the machine code bytes. For any other
                // theme value the box keeps its previous text.
                if (MachineCodeFormat == ControlTheme.Base64)
                    OutputBox.Text = Convert.ToBase64String(license.MachineCode);
				else if (MachineCodeFormat == ControlTheme.Encoded)
					OutputBox.Text = Helpers.EncodeBytes(license.MachineCode);
				else if (MachineCodeFormat == ControlTheme.Utf8)
					OutputBox.Text = System.Text.Encoding.UTF8.GetString(license.MachineCode);
			}
            else {
                // Clearing the box here keeps an earlier license's machine code from staying on
                // screen.
                showHintsCheckBox.Checked = false;
                OutputBox.Text = string.Empty;
            }

            // Valid at design time?
            initialized = true;
            // ValidateDesignTimeCheck and ValidateRunTimeCheck skip their error dialog while
            // initialized is true. Loading a license with both flags false therefore does not pop
            // a message or force a box back on. The flag is reset straight afterwards so later
            // user clicks are validated.
            ownerCheckBox.Checked = license.ValidAtDesignTime;
            mailCheckBox.Checked = license.ValidAtRunTime;
            initialized = false;

            // Separate runtime licensing
            printCheckBox.Checked = (license.ValidAtDesignTime && license.HasSeparateRuntimeLicense);
            // This second assignment decides the checkbox's final state, which follows
            // HasSeparateRuntimeLicense alone.
            printCheckBox.Checked = license.HasSeparateRuntimeLicense;

            // The explicit run-time code is read only when the separate-runtime box is ticked. A
            // null or empty code, or an unticked box, clears the code box and its checkbox.
            string runtimeCode = null;
            if (printCheckBox.Checked)
                runtimeCode = license.ExplicitRunTimeLicenseCode;
            if (runtimeCode == null || runtimeCode.Length == 0) {
                cacheCheckBox.Checked = false;
                userNameTextBox.Text = string.Empty;
            }
            else {
                cacheCheckBox.Checked = true;
                userNameTextBox.Text = runtimeCode;
            }

            if ((license.FieldFlags & LicenseFieldFlags.MaxActivations) != 0) {
                useDashesCheckBox.Checked = true;
                groupLengthUpDown.Value = license.MaxActivations;
            }
            else {
                useDashesCheckBox.Checked = false;
                groupLengthUpDown.Value = 2;
            }
            // The floating-activations box is set from the license whatever the max-activations
            // flag says.
            includeLettersCheckBox.Checked = license.ActivationsAreFloating;

            // Are max activations specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxActivations) != 0) {
                useDashesCheckBox.Checked = true;
                groupLengthUpDown.Value = license.MaxActivations;
            }
            else {
                useDashesCheckBox.Checked = false;
                groupLengthUpDown.Value = 2;
            }

            // Are max usage days specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxUsageDays) != 0) {
                groupSeparatorCheckBox.Checked = true;
                minLengthUpDown.Value = license.MaxUsageDays;
            }
            else {
                groupSeparatorCheckBox.Checked = false;
                minLengthUpDown.Value = 30;
            }

            // Are max unique usage days specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxUniqueUsageDays) != 0) {
                uppercaseCheckBox.Checked = true;
                maxLengthUpDown.Value = license.MaxUniqueUsageDays;
            }
            else {
                uppercaseCheckBox.Checked = false;
                maxLengthUpDown.Value = 10;
            }

            // Are max executions specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxExecutions) != 0) {
                includeDigitsCheckBox.Checked = true;
                prefixLengthUpDown.Value = license.MaxExecutions;
            }
            else {
                includeDigitsCheckBox.Checked = false;
                prefixLengthUpDown.Value = 30;
            }

            // Are offline days specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxInstances) != 0) {
                offlineCheckBox.Checked = true;
                offlineDaysUpDown.Value = license.MaxInstances;
            }
            else {
                offlineCheckBox.Checked = false;
                offlineDaysUpDown.Value = 1;
            }

            // Are trial days specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxRuntime) != 0) {
                trialCheckBox.Checked = true;
                trialDaysUpDown.Value = license.MaxRuntime;
            }
            else {
                trialCheckBox.Checked = false;
                trialDaysUpDown.Value = 30;
            }

            // Are max cumulative runtime specified?
            if ((license.FieldFlags & LicenseFieldFlags.MaxCumulativeRuntime) != 0) {
                expiryCheckBox.Checked = true;
                expiryDaysUpDown.Value = license.MaxCumulativeRuntime;
            }
            else {
                expiryCheckBox.Checked = false;
                expiryDaysUpDown.Value = 30;
            }

            // Are number of users specified?
            if ((license.FieldFlags & LicenseFieldFlags.NumberOfUsers) != 0) {
                maxUsersCheckBox.Checked = true;
                maxUsersUpDown.Value = license.NumberOfUsers;
            } else {
                maxUsersCheckBox.Checked = false;
                maxUsersUpDown.Value = 1;
            }

            reportCheckBox.Checked = license.NotifyServiceOnValidation;

            // With no host assembly name, a blank AssemblyName is used whose four version parts
            // are all int.MaxValue. Each part below uses int.MaxValue to mean not set, so a
            // missing name clears every host-assembly box. For example, a version of 2.1 with
            // build and revision at int.MaxValue fills the major and minor boxes with 2 and 1 and
            // clears the build and revision boxes.
            AssemblyName an = license.HostAssemblyName;
            if (an == null) {
                an = new AssemblyName();
                an.Version = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
            }

            if (!Helpers.IsNullOrEmpty(an.Name)) {
                fallbackCheckBox.Checked = true;
                productIdTextBox.Text = an.Name;
            } else {
                fallbackCheckBox.Checked = false;
                productIdTextBox.Text = string.Empty;
            }

            if (an.Version.Major < int.MaxValue) {
                proxyCheckBox.Checked = true;
                ownerTextBox.Text = an.Version.Major.ToString();
            } else {
                proxyCheckBox.Checked = false;
                ownerTextBox.Text = string.Empty;
            }

            if (an.Version.Minor < int.MaxValue) {
                silentCheckBox.Checked = true;
                hardwareTextBox.Text = an.Version.Minor.ToString();
            } else {
                silentCheckBox.Checked = false;
                hardwareTextBox.Text = string.Empty;
            }

            if (an.Version.Build < int.MaxValue) {
                logCheckBox.Checked = true;
                emailTextBox.Text = an.Version.Build.ToString();
            } else {
                logCheckBox.Checked = false;
                emailTextBox.Text = string.Empty;
            }

            if (an.Version.Revision < int.MaxValue) {
                debugCheckBox.Checked = true;
                phoneTextBox.Text = an.Version.Revision.ToString();
            } else {
                debugCheckBox.Checked = false;
                phoneTextBox.Text = string.Empty;
            }

            // The public key token is shown only when Helpers.IsNullOrEmpty reports it non-empty,
            // and it is formatted by Helpers.ToTokenString.
            byte[] token = an.GetPublicKeyToken();
            if (!Helpers.IsNullOrEmpty(token)) {
                netCheckBox.Checked = true;
                addressTextBox.Text = Helpers.ToTokenString(token);
            } else {
                netCheckBox.Checked = false;
                addressTextBox.Text = string.Empty;
            }

            lockCheckBox.Checked = license.PerformHostAssemblyStrongNameVerification;
            signatureCheckBox.Checked = license.EnableTamperChecking;
            exportCheckBox.Checked = license.EnableAntiDebuggerProtection;
            logTextBox.Text = license.AllowedDomains;

            verboseCheckBox.Checked = license.HasProfileName;
            autoRenewCheckBox.Checked = license.DetectDateRollback;
            emailCheckBox.Checked = license.VerifyLocalTimeWithService;
            // SplitLeasePeriod breaks the stored period into a count and a FloatingLeaseUnit. The
            // unit is cast straight to a combo index, so the combo's item order must match the
            // enum's numeric order.
            int leaseValue; FloatingLeaseUnit leaseUnit;
            if (license.HasFloatingLeasePeriod) {
                strictCheckBox.Checked = true;
                Helpers.SplitLeasePeriod(out leaseValue, out leaseUnit, license.FloatingLeasePeriod);
                retryUpDown.Value = leaseValue;
                regionComboBox.SelectedIndex = (int)leaseUnit;
            } else {
                strictCheckBox.Checked = false;
                // Without a lease period, an existing unit selection is kept. Only an empty
                // selection (-1) gets index 2.
                if (regionComboBox.SelectedIndex == -1)
                    regionComboBox.SelectedIndex = 2;
            }

            notesCheckBox.Checked = license.PerformCryptoLicensingModuleStrongNameVerification;

            // When no heartbeat interval is set, only the checkbox is cleared; the up-down keeps
            // whatever value it had.
            if (license.HasFloatingHeartBeatInterval) {
                historyCheckBox.Checked = true;
                historyUpDown.Value = license.FloatingHeartBeatInterval;
            }
            else
                historyCheckBox.Checked = false;

	    backupCheckBox.Checked = license.DisallowInRemoteSession;

	    // The server machine code uses the same three text forms as the machine code above, chosen
	    // by ServerMachineCodeFormat.
	    if ((license.ExtendedFlags & ExtendedFieldFlags.LicenseServerMachineCode) != 0) {
		startupCheckBox.Checked = true;
		// Same text-form choice as the machine code above, driven by ServerMachineCodeFormat instead.
		if (ServerMachineCodeFormat == ControlTheme.Base64)
		    InputBox.Text = Convert.ToBase64String(license.LicenseServerMachineCode);
		else if (ServerMachineCodeFormat == ControlTheme.Encoded)
		    InputBox.Text = Helpers.EncodeBytes(license.LicenseServerMachineCode);
		else if (ServerMachineCodeFormat == ControlTheme.Utf8)
		    InputBox.Text = System.Text.Encoding.UTF8.GetString(license.LicenseServerMachineCode);
	    }
	    else {
		startupCheckBox.Checked = false;
		InputBox.Text = string.Empty;
	    }
        }

        /// <summary>
        /// Forwards to CreateProfile with the form as sender and null event args.
        /// </summary>
        private void RefreshFromSettings(object sender, System.EventArgs e) {
            CreateProfile(this, null);
        }

        /// <summary>
        /// Deleting the last remaining profile is refused by throwing a looked-up message. The
        /// catch below shows it, prefixed, in an error box. The confirmation defaults to its second
        /// button, so pressing Enter does not delete.
        /// </summary>
        private void DeleteSelectedProfile(object sender, System.EventArgs e) {
            try {
                if (Generator.Profiles.Count == 1)
                    throw new Exception(StringLookup.GetString(41331));

                DialogResult dr = MessageBox.Show(StringLookup.GetString(41412), StringLookup.GetString(211), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (dr == DialogResult.Yes) {
                    Profile profile = productComboBox.SelectedItem as Profile;
                    if (profile == null)
                        return;

                    // When the removed profile was the last item, the index steps back one so that
                    // RefreshProfileList selects an existing entry. For example, with three
                    // profiles, deleting index 2 reselects index 1. Index 0 never becomes -1 here,
                    // because a single profile is rejected above.
                    int idx = productComboBox.SelectedIndex;
                    if (idx == Generator.Profiles.Count - 1)
                        idx--;

                    Generator.Profiles.Remove(profile);
                    Generator.NotifySettingsChanged();

                    // Switch to another profile
                    RefreshProfileList(idx);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(StringLookup.GetString(41646) + ex.Message, StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A null or empty name from the input dialog leaves the profile unchanged. The saved index
        /// lets RefreshProfileList reselect the renamed profile at the same position. Any exception
        /// is swallowed silently.
        /// </summary>
        private void RenameSelectedProfile(object sender, System.EventArgs e) {
            try {
                Profile profile = productComboBox.SelectedItem as Profile;
                if (profile == null)
                    return;

                int idx = productComboBox.SelectedIndex;
                string profileName = Dialogs.GetUserInput(StringLookup.GetString(41695), profile.Name);
                if (profileName != null && profileName.Length > 0) {
                    // Rename profile
                    profile.Name = profileName;
                    Generator.NotifySettingsChanged();

                    // Switch to the renamed profile
                    RefreshProfileList(idx);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs as the profile menu opens and shows its items only when the profile combo has
        /// entries. clearItem is also enabled only when there are at least two.
        /// </summary>
        private void UpdateProfileButtons(object sender, System.ComponentModel.CancelEventArgs e) {
            deleteItem.Visible = (productComboBox.Items.Count > 0);
            clearItem.Visible = (productComboBox.Items.Count > 0);
            pasteItem.Visible = (productComboBox.Items.Count > 0);
            selectAllItem.Visible = (productComboBox.Items.Count > 0);
            clearItem.Enabled = (productComboBox.Items.Count > 1);
        }

        private void FeatureListMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
        }

        /// <summary>
        /// Hit-tests the point against each item's rectangle in productsList and returns the first
        /// matching index, or -1 when no item contains it.
        /// </summary>
        private int GetFeatureIndexAt(int x, int y) {
            for (int index = 0; index < productsList.Items.Count; index++)
                if (productsList.GetItemRectangle(index).Contains(x, y)) return index;

            return -1;
        }

        /// <summary>
        /// Does nothing when no feature is selected; any error from editing is swallowed.
        /// </summary>
        private void EditSelectedFeature(object sender, System.EventArgs e) {
            try {
                int itemIndex = productsList.SelectedIndex;
                if (itemIndex == -1)
                    return;

                // Edit feature
                EditFeatureAt(itemIndex);
            }
            catch { }
        }

        /// <summary>
        /// An index past the stored names gets a default name made of a looked-up prefix and the
        /// next number. For example, with 3 names stored, it becomes the prefix plus 4. Empty
        /// input, or input equal to the old name, returns without changes.
        /// </summary>
        private void EditFeatureAt(int index) {
            try {
                string oldFeatureName = index >= Generator.FeatureNames.Count ? StringLookup.GetString(40068) + (Generator.FeatureNames.Count + 1).ToString() : Generator.FeatureNames[index];
                string newFeatureName = Dialogs.GetUserInput(StringLookup.GetString(41748), oldFeatureName);
                if (newFeatureName == null || newFeatureName.Length == 0 || newFeatureName == oldFeatureName)
                    return;

                // Checked bits are captured before the rebind, because RefreshKeyCountList
                // rebuilds the list, and are reapplied afterwards so the user's ticks survive a
                // rename.
                byte[] checkedBits = GetCheckedBits();

                // Set feature name
                Generator.SetFeatureName(index + 1, newFeatureName);
                Generator.NotifySettingsChanged();

                // Rebind
                RefreshKeyCountList();

                // Restore checked bits
                SetCheckedBits(checkedBits);
            }
            catch { }
        }

        private void FeatureListMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
        }

        private void RemoveSelectedFeature(object sender, System.EventArgs e) {
            try {
                int itemIndex = productsList.SelectedIndex;
                if (itemIndex == -1) return;

                // Only rows backed by an entry in FeatureNames can be removed; a selected row past
                // that count is ignored.
                if (itemIndex < Generator.FeatureNames.Count) {
                    // Remove feature
                    Generator.FeatureNames.RemoveAt(itemIndex);

                    byte[] checkedBits = GetCheckedBits();

                    // Rebind
                    RefreshKeyCountList();

                    // Restore checked bits
                    SetCheckedBits(checkedBits);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs as the feature menu opens. saveResultItem needs a row that has a stored feature
        /// name, while copyResultItem needs any selected row.
        /// </summary>
        private void UpdateFeatureMenuState(object sender, System.ComponentModel.CancelEventArgs e) {
            int itemIndex = productsList.SelectedIndex;
            saveResultItem.Enabled = (itemIndex >= 0 && itemIndex < Generator.FeatureNames.Count);
            copyResultItem.Enabled = (itemIndex != -1);
        }

        /// <summary>
        /// Calls each state handler once so that every enabled state matches its checkbox, for
        /// example after PopulateFromLicense has set them. An exception in any call skips all the
        /// calls after it, and the exception is swallowed.
        /// </summary>
        private void WireUpEventHandlers() {
            try {
                OnExpiryEnabledChanged(this, null);
                OnFloatingCheckedChanged(this, null);
                UpdateSeparateRuntimeState(this, null);
                UpdateActivationLimitState(this, null);
                UpdateUsageDaysState(this, null);
                UpdateUniqueUsageState(this, null);
                UpdateExecutionsState(this, null);
                UpdateOfflineDaysState(this, null);
                UpdateTrialDaysState(this, null);
                UpdateCumulativeRuntimeState(this, null);
                UpdateNumberOfUsersState(this, null);
                UpdateHostAssemblyState(this, null);
                UpdateMajorVersionState(this, null);
                UpdateMinorVersionState(this, null);
                UpdateBuildVersionState(this, null);
                UpdateRevisionState(this, null);
                UpdatePublicKeyTokenState(this, null);
                UpdateRuntimeCodeState(this, null);
                UpdateSeparateRuntimeState(this, null);
                UpdateFloatingLeaseState(this, null);
                UpdateHeartBeatState(this, null);
                UpdateServerMachineCodeState(this, null);
                UpdateMachineCodeState(this, null);
                UpdateIdState(this, null);
                UpdateDomainsState(this, null);
                UpdateModuleVerificationState(this, null);
            }
            catch { }
        }

        /// <summary>
        /// The floating-activations box is tied to the activation-limit checkbox along with the
        /// count.
        /// </summary>
        private void UpdateActivationLimitState(object sender, System.EventArgs e) {
            groupLengthUpDown.Enabled = useDashesCheckBox.Checked;
            includeLettersCheckBox.Enabled = useDashesCheckBox.Checked;
        }

        private void UpdateUsageDaysState(object sender, System.EventArgs e) {
            minLengthUpDown.Enabled = groupSeparatorCheckBox.Checked;
        }

        private void UpdateUniqueUsageState(object sender, System.EventArgs e) {
            maxLengthUpDown.Enabled = uppercaseCheckBox.Checked;
        }

        private void UpdateExecutionsState(object sender, System.EventArgs e) {
            prefixLengthUpDown.Enabled = includeDigitsCheckBox.Checked;
        }

        /// <summary>
        /// Both menu items are enabled only while a Generator is assigned.
        /// </summary>
        private void UpdateLicenseSettingsState(object sender, System.EventArgs e) {
            helpMenuItem.Enabled = toolsMenuItem.Enabled = !(this.Generator == null);
        }

        /// <summary>
        /// Opens the key context menu just under validateButton, aligned with its left edge.
        /// </summary>
        private void ShowFeatureMenu(object sender, System.EventArgs e) {
            keyContextMenu.Show(validateButton, new Point(0, validateButton.Height));
        }

        /// <summary>
        /// Each preset sets the expiry relative to the current local time, not to the date already
        /// in the picker.
        /// </summary>
        private void SetExpiryInFifteenDays(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddDays(15);
        }

        private void SetExpiryInOneMonth(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddMonths(1);
        }

        private void SetExpiryInTwoMonths(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddMonths(2);
        }

        private void SetExpiryInThreeMonths(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddMonths(3);
        }

        private void SetExpiryInSixMonths(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddMonths(6);
        }

        private void SetExpiryInOneYear(object sender, System.EventArgs e) {
            expiryPicker.Value = System.DateTime.Now.AddYears(1);
        }

        /// <summary>
        /// At least one of design time and run time must stay ticked. Unticking design time while
        /// run time is off shows an error, re-ticks the box and returns before printCheckBox is
        /// updated. Otherwise printCheckBox is enabled only while design time is ticked.
        /// </summary>
        private void ValidateDesignTimeCheck(object sender, System.EventArgs e) {
            if (!mailCheckBox.Checked)
                if (!ownerCheckBox.Checked && !initialized) {
                    MessageBox.Show(StringLookup.GetString(41793), StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ownerCheckBox.Checked = true;
                    return;
                }

            printCheckBox.Enabled = ownerCheckBox.Checked;
        }

        /// <summary>
        /// The run-time counterpart: when both boxes would end up unticked outside a license load,
        /// it shows the same error and re-ticks the run-time box.
        /// </summary>
        private void ValidateRunTimeCheck(object sender, System.EventArgs e) {
            if (!mailCheckBox.Checked)
                if (!ownerCheckBox.Checked && !initialized) {
                    MessageBox.Show(StringLookup.GetString(41793), StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    mailCheckBox.Checked = true;
                }
        }
    }
}
