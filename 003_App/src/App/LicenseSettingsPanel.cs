/*
 * Shows a WinForms panel for editing an activation settings object. On load, it copies the
 * object's enabled flag, url and entry lines into a checkbox and two text boxes. After that, each
 * edit writes the value back and notifies the object's generator. Settings must be assigned before
 * Load fires, because every handler dereferences it.
 */
using System;
using System.Windows.Forms;
using LogicNP.CryptoLicensing;

namespace App {
    internal class LicenseSettingsPanel : UserControl {
        private System.ComponentModel.IContainer components;
        private TextBox urlTextBox;
        private TextBox entriesTextBox;
        private CheckBox enabledCheckBox;
        private Label entriesLabel;
        private Label infoLabel;
        internal ActivationSettingsPlugin Settings;

        public LicenseSettingsPanel() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            // The components container is only disposed on an explicit Dispose call, not during
            // finalization.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.urlTextBox = new TextBox();
            this.entriesTextBox = new TextBox();
            this.enabledCheckBox = new CheckBox();
            this.entriesLabel = new Label();
            this.infoLabel = new Label();
            this.SuspendLayout();
            // 
            // urlTextBox
            // 
            this.urlTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.urlTextBox.Location = new System.Drawing.Point(22, 37);
            this.urlTextBox.Margin = new Padding(2, 2, 2, 2);
            this.urlTextBox.Name = StringLookup.GetString(99739);
            this.urlTextBox.Size = new System.Drawing.Size(698, 20);
            this.urlTextBox.TabIndex = 0;
            this.urlTextBox.TextChanged += new EventHandler(this.urlTextBox_TextChanged);
            // 
            // entriesTextBox
            // 
            this.entriesTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.entriesTextBox.Location = new System.Drawing.Point(9, 84);
            this.entriesTextBox.Margin = new Padding(2, 2, 2, 2);
            this.entriesTextBox.Multiline = true;
            this.entriesTextBox.Name = StringLookup.GetString(99752);
            this.entriesTextBox.Size = new System.Drawing.Size(364, 189);
            this.entriesTextBox.TabIndex = 1;
            this.entriesTextBox.TextChanged += new EventHandler(this.entriesTextBox_TextChanged);
            // 
            // enabledCheckBox
            // 
            this.enabledCheckBox.AutoSize = true;
            this.enabledCheckBox.Location = new System.Drawing.Point(8, 18);
            this.enabledCheckBox.Margin = new Padding(2, 2, 2, 2);
            this.enabledCheckBox.Name = StringLookup.GetString(99779);
            this.enabledCheckBox.Size = new System.Drawing.Size(161, 17);
            this.enabledCheckBox.TabIndex = 2;
            this.enabledCheckBox.Text = StringLookup.GetString(99800);
            this.enabledCheckBox.UseVisualStyleBackColor = true;
            this.enabledCheckBox.CheckedChanged += new EventHandler(this.enabledCheckBox_CheckedChanged);
            // 
            // entriesLabel
            // 
            this.entriesLabel.AutoSize = true;
            this.entriesLabel.Location = new System.Drawing.Point(7, 68);
            this.entriesLabel.Margin = new Padding(2, 0, 2, 0);
            this.entriesLabel.Name = StringLookup.GetString(54697);
            this.entriesLabel.Size = new System.Drawing.Size(175, 13);
            this.entriesLabel.TabIndex = 3;
            this.entriesLabel.Text = StringLookup.GetString(99855);
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.Location = new System.Drawing.Point(382, 86);
            this.infoLabel.Margin = new Padding(2, 0, 2, 0);
            this.infoLabel.Name = StringLookup.GetString(57122);
            this.infoLabel.Size = new System.Drawing.Size(281, 78);
            this.infoLabel.TabIndex = 4;
            this.infoLabel.Text = StringLookup.GetString(99926);
            // 
            // LicenseSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.entriesLabel);
            this.Controls.Add(this.enabledCheckBox);
            this.Controls.Add(this.entriesTextBox);
            this.Controls.Add(this.urlTextBox);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = StringLookup.GetString(100222);
            this.Size = new System.Drawing.Size(728, 283);
            this.Load += new EventHandler(this.LicenseSettingsPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void LicenseSettingsPanel_Load(object sender, EventArgs e) {
            // Filling the controls below raises their change handlers, which still write values
            // back but should not count as user changes.
            Settings.Generator.HonorSettingsChangedNotifications = false;
            enabledCheckBox.Checked = Settings.IsEnabled;
            urlTextBox.Text = Settings.url;
            entriesTextBox.Lines = Settings.entries;
            Settings.Generator.HonorSettingsChangedNotifications = true;
            // When generator settings are locked, the loaded values stay visible but cannot be
            // edited.
            if (CryptoLicenseGenerator.IsSettingsLocked()) {
                enabledCheckBox.Enabled = entriesTextBox.Enabled = urlTextBox.Enabled = false;
            }
        }

        private void urlTextBox_TextChanged(object sender, EventArgs e) {
            Settings.url = urlTextBox.Text;
            Settings.Generator.NotifySettingsChanged();
        }

        private void entriesTextBox_TextChanged(object sender, EventArgs e) {
            Settings.entries = entriesTextBox.Lines;
            Settings.paramNames = Settings.paramValues = null;
            Settings.Generator.NotifySettingsChanged();
        }

        private void enabledCheckBox_CheckedChanged(object sender, EventArgs e) {
            Settings.IsEnabled = enabledCheckBox.Checked;
            Settings.Generator.NotifySettingsChanged();
        }
    }
}
