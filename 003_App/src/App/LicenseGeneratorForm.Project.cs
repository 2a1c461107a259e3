/*
 * Fills the form's tooltips, loads the generator's project state into the controls, and keeps the
 * window title and combo selections in step with generator events. LoadProject runs the steps in
 * order: list rebuilds, user fields, event hookups, title, control states, file tracking and a
 * forced selection refresh. The ShowWarnings flag is shared between LoadProject, OnActivatedOnce
 * and RefreshTitle. The product checklist is built with a cap that depends on the enabled
 * features. GetCheckedBits and SetCheckedBits turn its checked items into a bitmask and back,
 * using the same layout in both directions.
 */
using System;
using System.IO;
using System.Windows.Forms;

using LogicNP;
using LogicNP.CryptoLicensing;

namespace App
{
	internal partial class LicenseGeneratorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each tooltip text comes from StringLookup by numeric id. Controls that share an id show
		/// the same text, for example cancelButton and exitButton, or the three log controls.
		/// </summary>
		private void InitializeToolTips()
        {
			this.hintTips.SetToolTip(this.productComboBox, StringLookup.GetString(2586));
			this.hintTips.SetToolTip(this.copyButton, StringLookup.GetString(2870));
			this.hintTips.SetToolTip(this.maxUsersCheckBox, StringLookup.GetString(3072));
			this.hintTips.SetToolTip(this.maxUsersUpDown, StringLookup.GetString(3072));
			this.hintTips.SetToolTip(this.testButton, StringLookup.GetString(3480));
			this.hintTips.SetToolTip(this.productsList, StringLookup.GetString(3976));
			this.hintTips.SetToolTip(this.ownerCheckBox, StringLookup.GetString(4396));
			this.hintTips.SetToolTip(this.printCheckBox, StringLookup.GetString(5196));
			this.hintTips.SetToolTip(this.mailCheckBox, StringLookup.GetString(5964));
			this.hintTips.SetToolTip(this.autoSaveCheckBox, StringLookup.GetString(6404));
			this.hintTips.SetToolTip(this.groupSeparatorCheckBox, StringLookup.GetString(6920));
			this.hintTips.SetToolTip(this.uppercaseCheckBox, StringLookup.GetString(7396));
			this.hintTips.SetToolTip(this.includeDigitsCheckBox, StringLookup.GetString(7972));
			this.hintTips.SetToolTip(this.trialCheckBox, StringLookup.GetString(8574));
			this.hintTips.SetToolTip(this.expiryCheckBox, StringLookup.GetString(9284));
			this.hintTips.SetToolTip(this.offlineCheckBox, StringLookup.GetString(10310));
			this.hintTips.SetToolTip(this.useDashesCheckBox, StringLookup.GetString(11000));
			this.hintTips.SetToolTip(this.groupLengthUpDown, StringLookup.GetString(11394));
			this.hintTips.SetToolTip(this.includeLettersCheckBox, StringLookup.GetString(11812));
			this.hintTips.SetToolTip(this.showHintsCheckBox, StringLookup.GetString(12586));
			this.hintTips.SetToolTip(this.startupCheckBox, StringLookup.GetString(13024));
			this.hintTips.SetToolTip(this.OutputBox, StringLookup.GetString(13974));
			this.hintTips.SetToolTip(this.InputBox, StringLookup.GetString(14860));
			this.hintTips.SetToolTip(this.generateButton, StringLookup.GetString(15790));
			this.hintTips.SetToolTip(this.codesCountUpDown, StringLookup.GetString(15891));
			this.hintTips.SetToolTip(this.uninstallButton, StringLookup.GetString(15996));
			this.hintTips.SetToolTip(this.closeButton, StringLookup.GetString(16768));
			this.hintTips.SetToolTip(this.updateButton, StringLookup.GetString(17000));
			this.hintTips.SetToolTip(this.reportCheckBox, StringLookup.GetString(17546));
			this.hintTips.SetToolTip(this.ownerGroup, StringLookup.GetString(18126));
			this.hintTips.SetToolTip(this.formatComboBox, StringLookup.GetString(18454));
			this.hintTips.SetToolTip(this.codeTypeComboBox, StringLookup.GetString(19070));
			this.hintTips.SetToolTip(this.ModeComboBox, StringLookup.GetString(19688));
			this.hintTips.SetToolTip(this.cancelButton, StringLookup.GetString(20050));
			this.hintTips.SetToolTip(this.exitButton, StringLookup.GetString(20050));
			this.hintTips.SetToolTip(this.nextButton, StringLookup.GetString(20165));
			this.hintTips.SetToolTip(this.backButton, StringLookup.GetString(20250));
			this.hintTips.SetToolTip(this.activateButton, StringLookup.GetString(20325));
			this.hintTips.SetToolTip(this.serialCheckBox, StringLookup.GetString(20404));
			this.hintTips.SetToolTip(this.serialEntryBox, StringLookup.GetString(20908));
			this.hintTips.SetToolTip(this.hardwareGroup, StringLookup.GetString(21025));
			this.hintTips.SetToolTip(this.fallbackCheckBox, StringLookup.GetString(21365));
			this.hintTips.SetToolTip(this.productIdTextBox, StringLookup.GetString(21801));
			this.hintTips.SetToolTip(this.proxyCheckBox, StringLookup.GetString(22155));
			this.hintTips.SetToolTip(this.ownerTextBox, StringLookup.GetString(22623));
			this.hintTips.SetToolTip(this.silentCheckBox, StringLookup.GetString(23009));
			this.hintTips.SetToolTip(this.hardwareTextBox, StringLookup.GetString(23477));
			this.hintTips.SetToolTip(this.logCheckBox, StringLookup.GetString(23863));
			this.hintTips.SetToolTip(this.emailTextBox, StringLookup.GetString(24309));
			this.hintTips.SetToolTip(this.debugCheckBox, StringLookup.GetString(24679));
			this.hintTips.SetToolTip(this.phoneTextBox, StringLookup.GetString(25137));
			this.hintTips.SetToolTip(this.netCheckBox, StringLookup.GetString(25513));
			this.hintTips.SetToolTip(this.addressTextBox, StringLookup.GetString(25977));
			this.hintTips.SetToolTip(this.lockCheckBox, StringLookup.GetString(26355));
			this.hintTips.SetToolTip(this.signButton, StringLookup.GetString(27433));
			this.hintTips.SetToolTip(this.signatureCheckBox, StringLookup.GetString(27569));
			this.hintTips.SetToolTip(this.emailCheckBox, StringLookup.GetString(28055));
			this.hintTips.SetToolTip(this.autoRenewCheckBox, StringLookup.GetString(28579));
			this.hintTips.SetToolTip(this.exportCheckBox, StringLookup.GetString(29213));
			this.hintTips.SetToolTip(this.strictCheckBox, StringLookup.GetString(30085));
			this.hintTips.SetToolTip(this.retryUpDown, StringLookup.GetString(30895));
			this.hintTips.SetToolTip(this.regionComboBox, StringLookup.GetString(31223));
			this.hintTips.SetToolTip(this.rememberCheckBox, StringLookup.GetString(31395));
			this.hintTips.SetToolTip(this.companyTextBox, StringLookup.GetString(31607));
			this.hintTips.SetToolTip(this.applyButton, StringLookup.GetString(31690));
			this.hintTips.SetToolTip(this.featureTree, StringLookup.GetString(32136));
			this.hintTips.SetToolTip(this.refreshButton, StringLookup.GetString(32654));
			this.hintTips.SetToolTip(this.resetButton, StringLookup.GetString(32948));
			this.hintTips.SetToolTip(this.browseButton, StringLookup.GetString(33116));
			this.hintTips.SetToolTip(this.notesTextBox, StringLookup.GetString(33195));
			this.hintTips.SetToolTip(this.featureLabel, StringLookup.GetString(33195));
			this.hintTips.SetToolTip(this.notesCheckBox, StringLookup.GetString(33743));
			this.hintTips.SetToolTip(this.historyUpDown, StringLookup.GetString(34921));
			this.hintTips.SetToolTip(this.historyCheckBox, StringLookup.GetString(34921));
			this.hintTips.SetToolTip(this.backupCheckBox, StringLookup.GetString(37533));
			this.hintTips.SetToolTip(this.installButton, StringLookup.GetString(38079));
			this.hintTips.SetToolTip(this.cacheCheckBox, StringLookup.GetString(38685));
			this.hintTips.SetToolTip(this.userNameTextBox, StringLookup.GetString(38685));
			this.hintTips.SetToolTip(this.verboseCheckBox, StringLookup.GetString(39225));
			this.hintTips.SetToolTip(this.logTextBox, StringLookup.GetString(39485));
			this.hintTips.SetToolTip(this.logLabel, StringLookup.GetString(39485));
			this.hintTips.SetToolTip(this.logGroup, StringLookup.GetString(39485));
        }

		private void LoadProject()
        {
			// Any exception from a step lands in the catch below, and the steps after it are
			// skipped, so a failure can leave the form only partly filled.
			try
            {
				this.SetBusy(true);

                this.Generator.Mode = LoadMode.Standard;
				this.RebuildPluginLists();
				this.RefreshKeyCountList();
				this.RefreshProfileList(0);
				this.LoadUserFields();

				// The flag is reset before the handler is attached. The first ProjectActivated
				// after a load then flips it to true and adds the extra title text, and
				// OnActivatedOnce ignores later activations because of its flag check.
				this.ShowWarnings = false;
				this.Generator.ProjectActivated += new System.EventHandler(this.OnActivatedOnce);
				// SyncUI moves the product and format combo selections to the generator's active
				// profile and plugin through SelectActivePlugin.
				this.Generator.SyncUI += new System.EventHandler(this.SelectActivePlugin);

				this.RefreshTitle();

				this.UpdateControls();
				this.Settings.TrackFile(this.Generator.ProjectFilePath);

				this.serialTextBox.Text = "";
				this.resultLabel.Text = "";

				// Calls the selection handler with null sender and args so that dependent controls
				// refresh as if the user had changed the selection, which means that handler has
				// to accept nulls.
				this.OnSelectionChanged(null, null);
			}
			catch(Exception ex)
			{
				this.ShowError(ex, string.Empty, string.Empty);
			}
		}
		
		/// <summary>
		/// Copies the company, the add-to-database flag and the notes from UserFields. It then
		/// calls UpdateUserFieldStates last so that dependent control states follow the restored
		/// values.
		/// </summary>
		private void LoadUserFields()
        {
			this.companyTextBox.Text = this.Generator.UserFields.Company;
			this.rememberCheckBox.Checked = this.Generator.UserFields.AddToDatabase;
			this.notesTextBox.Text = this.Generator.UserFields.Notes;
			this.UpdateUserFieldStates();
		}

        private void SelectActivePlugin(object sender, System.EventArgs e)
        {
			// ActiveProfileIndex is used directly as an index into Profiles, and this handler has
			// no try block, so an index out of range throws to the event raiser.
			this.productComboBox.SelectedItem = this.Generator.Profiles[this.Generator.ActiveProfileIndex];

			LogicNP.CryptoLicensing.CryptoLicenseGeneratorUserDataPlugin activePlugin = this.Generator.ActiveUserDataPlugin;
			// Scans Classes for the first item whose Plugin compares equal to the active plugin.
			// If nothing matches, the format combo keeps its current selection.
			foreach(LicenseItem item in this.Generator.Classes)
            {
				if(item.Plugin == activePlugin)
                {
					// Select license data plugin
					this.formatComboBox.SelectedItem = item;
					break;
				}
            }
		}

		private void OnActivatedOnce(object sender, System.EventArgs e)
        {
			// ShowWarnings works as a run-once guard, so the title is rebuilt only on the first
			// activation after a load.
			if(!this.ShowWarnings)
            {
				this.ShowWarnings = true;
				this.RefreshTitle();
			}
		}

		private void RefreshTitle()
        {
			try
            {
				string title = String.Empty;
				if(this.Generator != null)
                {
					// The title is built from the project file name, then the warning text only
					// when ShowWarnings is set, then a fixed string. With no Generator, only the
					// suffix is used.
					title = Path.GetFileName(this.Generator.ProjectFilePath) + (this.ShowWarnings ? StringLookup.GetString(40043) : String.Empty) + StringLookup.GetString(1155);
				}
				title += Helpers.GetTitleSuffix();

				this.Text = title;
			}
			catch
			{
			}
		}
		
		private void RefreshKeyCountList()
        {
			try
            {
				// The starting value is overwritten on every branch below. ManageLicenses gives
				// 2040 slots, otherwise Standard gives 10, and otherwise the cap is 4.
				int maxCount = 2040;
				if(LogicNP.CryptoLicensing.CryptoLicenseGenerator.IsFeatureEnabled(Feature.ManageLicenses))
					maxCount = 2040;
				else if(LogicNP.CryptoLicensing.CryptoLicenseGenerator.IsFeatureEnabled(Feature.Standard))
					maxCount = 10;
				else
					maxCount = 4;

				this.productsList.Items.Clear();
				// A feature with an empty name gets the placeholder text plus its 1-based number,
				// while a named feature gets the index suffix only when ShowIndices is on.
				// Example: with 3 names and the Standard cap of 10, this loop adds 3 entries and
				// the next loop adds slots 4 to 10, giving 10 items.
				for(int i = 0; i < this.Generator.FeatureNames.Count && i < maxCount; i++)
					this.productsList.Items.Add(String.IsNullOrEmpty(this.Generator.FeatureNames[i]) ? StringLookup.GetString(40068) + (i + 1).ToString() : this.Generator.FeatureNames[i] + (this.Settings.ShowIndices ? StringLookup.GetString(40046) + (i + 1).ToString() + StringLookup.GetString(40065) : ""));

				// This loop starts where the names end and fills placeholders up to the cap. It
				// adds nothing when there are at least as many names as the cap allows.
				for(int i = this.Generator.FeatureNames.Count; i < 2040 && i < maxCount; i++)
					this.productsList.Items.Add(StringLookup.GetString(40068) + (i + 1).ToString());
			}
			catch
			{
			}
		}

		private byte[] GetCheckedBits()
        {
			// The result is always (2040 + 7) / 8 = 255 bytes, whatever the list length.
			byte[] bits = new byte[(2040 + 7) / 8];
			foreach(int i in this.productsList.CheckedIndices)
            {
				int byteIndex = i / 8;
				int bitIndex = i % 8;
				// Item i sets bit i % 8 of byte i / 8. Example: item 10 sets bit 2 (value 4) of
				// byte 1.
				bits[byteIndex] |= (byte)(1 << bitIndex);
			}
			return bits;
		}

		private void SetCheckedBits(byte[] bits)
        {
			// Everything is unchecked first, so any slot whose bit is clear, or every slot when
			// bits is null, ends up unchecked.
			for(int i = 0; i < 2040 && i < this.productsList.Items.Count; i++)
				this.productsList.SetItemChecked(i, false);

			if(bits != null)
            {
				for(int i = 0; i < bits.Length; i++)
                {
					for(int k = 0; k < 8; k++)
                    {
						// Uses the same layout as GetCheckedBits. Bits for slots past the current
						// item count are dropped, and a short array sets only the leading items.
						int slot = i * 8 + k;
						if(slot < this.productsList.Items.Count)
							this.productsList.SetItemChecked(slot, (bits[i] & (1 << k)) != 0);
					}
				}
			}
		}
	}
}
