/*
 * Edits the settings of a CryptoLicenseGenerator through a tabbed dialog: the generator name and
 * check-code option, the license service URL and settings file, data randomization, plugin classes
 * loaded from assemblies, and the list of RSA key pairs. MainForm_Load copies the generator's
 * values into the controls. After that, each control's change handler writes its value straight
 * back to LicenseGenerator and calls NotifySettingsChanged. The lists are never edited in place:
 * after every add, remove, rename or activation, UpdateListBox or UpdateService rebuilds the
 * matching list from the generator. Most handlers swallow exceptions, so a failing step ends that
 * handler silently and keeps any changes made before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Reflection;
using LogicNP.CryptoLicensing;

namespace App
{
    partial class MainForm : Form
    {
        /// <summary>
        /// The generator whose settings this dialog reads and writes. The constructor leaves it
        /// unset and MainForm_Load reads it first, so it must be assigned before the form is shown.
        /// </summary>
        internal CryptoLicenseGenerator LicenseGenerator;
        private System.ComponentModel.IContainer components;
        private Label labelLicenseGenerator;
        private TextBox textBoxGeneratorName;
        private ListBox listBoxClasses;
        private Button buttonAdd;
        private ContextMenuStrip contextMenuStripGenerator;
        private ToolStripMenuItem toolStripMenuItemAddClass;
        private ToolStripMenuItem toolStripMenuItemRemoveClass;
        private ToolStripMenuItem toolStripMenuItemAddFromFile;
        private Button buttonOK;
        private Label labelWarning;
        private TabControl tabControl;
        private TabPage tabPageGeneratorOptions;
        private TabPage tabPageGeneratorClasses;
        private TabPage tabPageKeyPairs;
        private Button buttonKeyPairs;
        private ListView listViewKeyPairs;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderStrength;
        private ContextMenuStrip contextMenuStripPairs;
        private ToolStripMenuItem toolStripMenuItemGenerate;
        private ToolStripMenuItem toolStripMenuItemRemove;
        private ImageList imageListIcons;
        private ToolStripMenuItem toolStripMenuItemEnable;
        private ToolStripMenuItem toolStripMenuItemSetName;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private Label label6;
        private TabPage tabPageLicenseService;
        private Label labelLicenseServerURLLink;
        private TextBox textBoxSettingsFilePath;
        private Label labelLicenseServer;
        private Button btnUpdateService;
        private TextBox textBoxURL;
        private Label labelURL;
        private CheckBox checkBoxAddCheckCode;
        private Label label10;
        private Label label7;
        private TabPage tabPage1;
        private Label labelRandomization;
        private CheckBox checkBoxBoostRandomization;
        private NumericUpDown numericUpDownNumberOfRandomBytes;
        private Label label4;
        private Label label8;
        private Label label5;
        private Label label1;
        /// <summary>
        /// Fixed input for the randomization preview. Because the sample is always the same bytes,
        /// the preview label changes only as the encryption settings passed with it change.
        /// </summary>
        private byte[] randomizationSample = new byte[19] { 3, 4, 6, 2, 5, 7, 9, 5, 3, 3, 9, 6, 0x4d, 0x21, 0x36, 0x16, 0x48, 0x0b, 0x4c };

        /// <summary>
        /// Only builds the controls; no generator values are read until the Load event.
        /// </summary>
        internal MainForm()
        {
            this.InitializeComponent();
        }

        private void UpdateListBox()
        {
            // Rebuilds the class list from LicenseGenerator.Classes. The list box holds the
            // LicenseItem objects themselves, and listBoxClasses_Format supplies the text shown
            // for each one.
            try
            {
                this.listBoxClasses.Items.Clear();
                // Items reporting IsHidden are kept in the generator but left out of the list, so
                // list indices do not line up with Classes indices.
                foreach (LicenseItem tempClass in this.LicenseGenerator.Classes)
                    if (!tempClass.IsHidden())
                        this.listBoxClasses.Items.Add(tempClass);
            }
            catch (Exception) { }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Filling the controls below fires their change handlers, and each of those calls
                // NotifySettingsChanged. The flag is cleared while the generator's own values are
                // loaded and set back once they are all in place.
                this.LicenseGenerator.HonorSettingsChangedNotifications = false;
                // The size at load time becomes the minimum, so the dialog can grow but never
                // shrink below its designed layout.
                this.MinimumSize = this.Size;
                this.textBoxGeneratorName.Text = this.LicenseGenerator.Name;
                this.textBoxURL.Text = this.LicenseGenerator.LicenseServiceURL;
                this.textBoxSettingsFilePath.Text = this.LicenseGenerator.LicenseServiceSettingsFilePath;
                this.checkBoxAddCheckCode.Checked = this.LicenseGenerator.AddCheckCode;
                this.labelWarning.Text = StringLookup.GetString(93019);
                // The warning text is a fixed string followed either by a second fixed string,
                // when CustomErrorImageURL is null or empty, or by that URL itself.
                if (Helpers.IsNullOrEmpty(this.LicenseGenerator.CustomErrorImageURL))
                    this.labelWarning.Text += StringLookup.GetString(93231);
                else
                    this.labelWarning.Text += this.LicenseGenerator.CustomErrorImageURL;
                this.UpdateListBox();
                this.UpdatePluginLists();
                this.UpdateService();
                this.checkBoxBoostRandomization.Checked = this.LicenseGenerator.BoostRandomization;
                // The control only accepts values from 3 to 8. Loading a value equal to the
                // current one raises no ValueChanged event.
                this.numericUpDownNumberOfRandomBytes.Value = this.LicenseGenerator.NumberOfRandomBytes;
                // Called directly because the checkbox and numeric assignments above need not fire
                // their handlers.
                this.UpdateRandomizationLabel();
                this.LicenseGenerator.HonorSettingsChangedNotifications = true;
                this.Icon = Helpers.CreateIconFromResource(IconResources.PropertiesHS);
                // In WinForms, a width of -1 sizes a column to its longest item and -2 sizes it to
                // its header text, with the last column filling the remaining space.
                this.columnHeaderName.Width = -1;
                this.columnHeaderStrength.Width = -2;
            }
            catch (Exception) { }
        }

        private void listBoxClasses_Format(object sender, ListControlConvertEventArgs e)
        {
            try
            {
                // If the item is not a LicenseItem, the cast yields null and the dereference
                // throws. The catch then leaves e.Value unchanged, so the list falls back to its
                // default text for that item.
                LicenseItem tempClass = e.ListItem as LicenseItem;
                e.Value = tempClass.GetLongName();
            }
            catch (Exception) { }
        }

        private void UpdatePluginLists()
        {
        }

        private void listBoxClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdatePluginLists();
        }

        private void textBoxGeneratorName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty name is refused. For example, if the user clears "Gen", a message is
                // shown and Text is reset to "Gen". That reset fires this handler again with a
                // non-empty value, which stores "Gen" and notifies.
                if (this.textBoxGeneratorName.Text.Length == 0)
                {
                    MessageBox.Show
                    (
                        StringLookup.GetString(93296),
                        StringLookup.GetString(211),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop
                    );
                    this.textBoxGeneratorName.Text = this.LicenseGenerator.Name;
                }
                else
                {
                    this.LicenseGenerator.Name = this.textBoxGeneratorName.Text;
                    this.LicenseGenerator.NotifySettingsChanged();
                }
            }
            catch (Exception) { }
        }

        private void toolStripMenuItemAddClass_Click(object sender, EventArgs e)
        {
            try
            {
                // The feature check comes before any dialog opens. Without the license feature,
                // the method only shows a message and returns.
                if (!CryptoLicenseGenerator.CheckForLicense(Feature.ManageLicenses))
                {
                    DialogResult diagResult = MessageBox.Show
                    (
                        StringLookup.GetString(71650),
                        StringLookup.GetString(211),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information
                    );
                    return;
                }

                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = StringLookup.GetString(93353);
                fileDialog.Multiselect = false;
                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Loads the chosen assembly and lets the user pick types from it. Each
                    // selected type becomes a LicenseItem built from the file path and the type's
                    // full name.
                    AssemblyPickerDialog picker = new AssemblyPickerDialog(Assembly.LoadFile(fileDialog.FileName));
                    if (picker.ShowDialog(this) == DialogResult.OK)
                    {
                        foreach (Type tempType in picker.SelectedPlugins)
                        {
                            LicenseItem tempClass = new LicenseItem(fileDialog.FileName, tempType.FullName, this.LicenseGenerator);
                            // A LicenseItem whose Plugin is null is not added. The error names the
                            // type, and the loop goes on to the next selected type.
                            if (tempClass.Plugin != null)
                            {
                                this.LicenseGenerator.Classes.Add(tempClass);
                                this.UpdateListBox();
                                this.LicenseGenerator.NotifySettingsChanged();
                            }
                            else
                            {
                                MessageBox.Show
                                (
                                    StringLookup.GetString(93478) + tempType.FullName,
                                    StringLookup.GetString(211),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error
                                );
                            }
                        }
                    }
                }
                this.UpdatePluginLists();
            }
            catch (Exception ex)
            {
                // Failures from loading the file or building the picker end up here, and the
                // exception message is appended to the error text.
                MessageBox.Show
                (
                    StringLookup.GetString(93519) + ex.Message,
                    StringLookup.GetString(211),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        private void toolStripMenuItemRemoveClass_Click(object sender, EventArgs e)
        {
            try
            {
                // Removal works on LicenseGenerator.Classes, not on the list box. The list box is
                // rebuilt only after the loop, so the selection being enumerated stays intact.
                foreach (LicenseItem thisClass in this.listBoxClasses.SelectedItems)
                {
                    // Reference comparisons through object casts check whether an active plugin
                    // slot holds this item's plugin. Any such slot is refilled with a new default
                    // plugin from CreatePlugin.
                    if ((object)this.LicenseGenerator.ActiveDBWorkerPlugin == (object)thisClass.Plugin)
                        this.LicenseGenerator.ActiveDBWorkerPlugin = this.LicenseGenerator.CreatePlugin<CryptoLicenseGeneratorDBWorkerPlugin>();
                    if ((object)this.LicenseGenerator.ActiveDataExchangePlugin == (object)thisClass.Plugin)
                        this.LicenseGenerator.ActiveDataExchangePlugin = this.LicenseGenerator.CreatePlugin<ConfigurablePluginBase>();
                    if ((object)this.LicenseGenerator.ActiveUserDataPlugin == (object)thisClass.Plugin)
                        this.LicenseGenerator.ActiveUserDataPlugin = this.LicenseGenerator.CreatePlugin<CryptoLicenseGeneratorUserDataPlugin>();
                    // The plugin checks must run before removal, while thisClass.Plugin still
                    // identifies the plugin in use.
                    this.LicenseGenerator.Classes.Remove(thisClass);
                    this.LicenseGenerator.NotifySettingsChanged();
                }
                this.UpdateListBox();
                this.UpdatePluginLists();
            }
            catch (Exception) { }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Opens the menu just below the button, since the y offset equals the button's height.
            this.contextMenuStripGenerator.Show(this.buttonAdd, 0, this.buttonAdd.Height);
        }

        private void contextMenuStripGenerator_Opening(object sender, CancelEventArgs e)
        {
            // The remove entry is shown only while at least one class is selected in the list.
            this.toolStripMenuItemRemoveClass.Visible = (this.listBoxClasses.SelectedItems.Count > 0);
        }

        private void toolStripMenuItemAddFromFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CryptoLicenseGenerator.CheckForLicense(Feature.ManageLicenses))
                {
                    MessageBox.Show
                    (
                        StringLookup.GetString(71650),
                        StringLookup.GetString(211),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information
                    );
                    return;
                }

                // A null result means no name was entered, and nothing is added. The catch below
                // shows the same error as a null Plugin, so both failures look alike to the user.
                string fileName = Dialogs.GetUserInput(StringLookup.GetString(93562), string.Empty);
                if (fileName != null)
                {
                    LicenseItem tempClass = new LicenseItem(fileName, this.LicenseGenerator);
                    if (tempClass.Plugin != null)
                    {
                        this.LicenseGenerator.Classes.Add(tempClass);
                        this.UpdateListBox();
                        this.LicenseGenerator.NotifySettingsChanged();
                    }
                    else
                    {
                        MessageBox.Show
                        (
                            StringLookup.GetString(93625),
                            StringLookup.GetString(211),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    }
                }
                this.UpdatePluginLists();
            }
            catch (Exception)
            {
                MessageBox.Show
                (
                    StringLookup.GetString(93625),
                    StringLookup.GetString(211),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        private void textBoxURL_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.LicenseGenerator.LicenseServiceURL = this.textBoxURL.Text;
                this.LicenseGenerator.NotifySettingsChanged();
            }
            catch (Exception) { }
        }

        private void UpdateService()
        {
            try
            {
                // Rows are rebuilt in KeyList order, and each row's Tag holds its RSAKey. Other
                // handlers rely on this order and tag to map a selected row back to a key.
                this.listViewKeyPairs.Items.Clear();
                foreach (RSAKey tempKey in this.LicenseGenerator.KeyList)
                {
                    // For example, a key with Strength 2048 shows "2048 bits" in the second
                    // column.
                    ListViewItem item = new ListViewItem(new string[] { tempKey.Name, tempKey.Strength.ToString() + " bits" });
                    item.Tag = tempKey;
                    this.listViewKeyPairs.Items.Add(item);
                }
                // Only the active key's row gets image 0. Because every row is recreated above,
                // the marker on any previously active row disappears. An ActiveKeyIndex outside
                // the rows throws here and is swallowed, leaving no row marked.
                this.listViewKeyPairs.Items[this.LicenseGenerator.ActiveKeyIndex].ImageIndex = 0;
            }
            catch (Exception) { }
        }

        private void buttonKeyPairs_Click(object sender, EventArgs e)
        {
            // Opens the key menu just below the button.
            this.contextMenuStripPairs.Show(this.buttonKeyPairs, 0, this.buttonKeyPairs.Height);
        }

        private void toolStripMenuItemAddKeyPair_Click(object sender, EventArgs e)
        {
            try
            {
                NewKeyDialog gen = new NewKeyDialog();
                gen.IsNewKeyNote = true;
                // The new key takes its strength and name from the dialog. The list is rebuilt
                // only when the user confirms with OK.
                if (gen.ShowDialog() == DialogResult.OK)
                {
                    RSAKey tempKey = this.LicenseGenerator.KeyList.Add(gen.Strength, gen.textBoxName.Text);
                    this.LicenseGenerator.NotifySettingsChanged();
                    this.UpdateService();
                }
            }
            catch (Exception) { }
        }

        private void toolStripMenuItemRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // The last remaining key can never be removed. The menu entry is also disabled in
                // that case by contextMenuStripPairs_Opening.
                if (this.LicenseGenerator.KeyList.Count == 1) return;
                // With no row selected, indexing SelectedItems throws ArgumentOutOfRangeException,
                // which the catch absorbs, so the click does nothing.
                ListViewItem item = this.listViewKeyPairs.SelectedItems[0];
                if (item != null)
                {
                    RSAKey key = item.Tag as RSAKey;
                    if (key != null)
                        if (MessageBox.Show(StringLookup.GetString(93673) + key.Name + StringLookup.GetString(93698), StringLookup.GetString(211), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            this.LicenseGenerator.KeyList.Remove(key);
                            this.LicenseGenerator.NotifySettingsChanged();
                            this.UpdateService();
                        }
                }
            }
            catch (Exception) { }
        }

        private void toolStripMenuItemEnable_Click(object sender, EventArgs e)
        {
            try
            {
                ListViewItem item = this.listViewKeyPairs.SelectedItems[0];
                if (item != null)
                {
                    RSAKey key = item.Tag as RSAKey;
                    if (key != null)
                    {
                        // The key is found again by reference in KeyList. An index of -1 means it
                        // is no longer listed, and then nothing changes.
                        int index = this.LicenseGenerator.KeyList.IndexOf(key);
                        if (index >= 0)
                        {
                            this.LicenseGenerator.ActiveKeyIndex = index;
                            this.LicenseGenerator.NotifySettingsChanged();
                            this.UpdateService();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private void contextMenuStripPairs_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Remove needs a selected row and at least two rows, matching the guard in
                // toolStripMenuItemRemove_Click.
                this.toolStripMenuItemRemove.Enabled = this.listViewKeyPairs.SelectedItems.Count > 0 && this.listViewKeyPairs.Items.Count > 1;
                // Activation is offered only for a selected row that is not already active. This
                // comparison works because row positions match KeyList positions, as built by
                // UpdateService.
                this.toolStripMenuItemEnable.Enabled = this.listViewKeyPairs.SelectedItems.Count > 0 ? (this.listViewKeyPairs.SelectedIndices[0] != this.LicenseGenerator.ActiveKeyIndex ? true : false) : false;
                // Renaming needs only a selected row.
                this.toolStripMenuItemSetName.Enabled = this.listViewKeyPairs.SelectedItems.Count > 0;
            }
            catch (Exception) { }
        }

        private void buttonSetName_Click(object sender, EventArgs e)
        {
            try
            {
                ListViewItem item = this.listViewKeyPairs.SelectedItems[0];
                if (item != null)
                {
                    RSAKey key = item.Tag as RSAKey;
                    // The current key name is offered as the default text. A null result skips the
                    // rename.
                    string name = Dialogs.GetUserInput(StringLookup.GetString(93705), key.Name, false);
                    if (name != null)
                    {
                        key.Name = name;
                        this.LicenseGenerator.NotifySettingsChanged();
                        this.UpdateService();
                    }
                }
            }
            catch (Exception) { }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
        }

        private void buttonTestService_Click(object sender, EventArgs e)
        {
            // Tests the values currently typed in the two boxes, using a separate CryptoLicense,
            // not the generator's stored settings.
            CryptoLicense tempLicense = new CryptoLicense();
            tempLicense.LicenseServiceURL = this.textBoxURL.Text;
            tempLicense.LicenseServiceSettingsFilePath = this.textBoxSettingsFilePath.Text;
            // PingLicenseService reports failure by returning an Exception, whose message is shown
            // as a warning. A null return leads to the success message.
            Exception result = tempLicense.PingLicenseService();
            if (result != null)
            {
                MessageBox.Show(result.Message, StringLookup.GetString(93740), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            MessageBox.Show
            (
                StringLookup.GetString(93807),
                StringLookup.GetString(211),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
            );
        }

        private void textBoxSettingsFilePath_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.LicenseGenerator.LicenseServiceSettingsFilePath = this.textBoxSettingsFilePath.Text;
                this.LicenseGenerator.NotifySettingsChanged();
            }
            catch (Exception) { }
        }

        private void checkBoxAddCheckCode_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the other change handlers, this one has no try block, so an exception from
            // the generator propagates to the caller.
            this.LicenseGenerator.AddCheckCode = this.checkBoxAddCheckCode.Checked;
            this.LicenseGenerator.NotifySettingsChanged();
        }

        private void numericUpDownNumberOfRandomBytes_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The control's range keeps the cast value between 3 and 8. The preview is
                // refreshed after the setting is stored, so it shows the new count.
                this.LicenseGenerator.NumberOfRandomBytes = (int)this.numericUpDownNumberOfRandomBytes.Value;
                this.LicenseGenerator.NotifySettingsChanged();
                this.UpdateRandomizationLabel();
            }
            catch (Exception) { }
        }

        private void checkBoxBoostRandomization_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The preview is refreshed only after the flag is stored on the generator.
                this.LicenseGenerator.BoostRandomization = this.checkBoxBoostRandomization.Checked;
                this.LicenseGenerator.NotifySettingsChanged();
                this.UpdateRandomizationLabel();
            }
            catch (Exception) { }
        }

        private void UpdateRandomizationLabel()
        {
            // The fixed sample is Base64-encoded, then passed to Helpers.Encrypt with a looked-up
            // string and the generator's current random-byte count and boost flag. The resulting
            // text is appended to a fixed prefix. This method has no try block of its own and
            // relies on its callers' handlers.
            string key = Helpers.Base64Encode(randomizationSample);
            key = Helpers.Encrypt(key, StringLookup.GetString(67516), this.LicenseGenerator.NumberOfRandomBytes, this.LicenseGenerator.BoostRandomization);
            this.labelRandomization.Text = StringLookup.GetString(93890) + key;
        }
    }
}
