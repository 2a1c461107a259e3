/*
 * Shows a small dialog that edits a licensing Profile in place while a CryptoLicenseGenerator
 * watches for changes. The caller must set LicenseProfile and licenseGenerator before showing the
 * form, because Load reads both. Load copies the profile into the controls with generator
 * notifications switched off. After that, each control's change handler writes its one value back
 * to the profile, calls NotifySettingsChanged, and in two cases refreshes which controls are
 * enabled. Edits take effect as they are made, so the dialog has no cancel path.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using LogicNP.CryptoLicensing;

namespace App
{
	internal class LicenseSettingsForm : Form
	{
		private IContainer components;

		private Label label1;
		private TextBox textBoxActivationKeyCount;
		private ComboBox comboBoxFeatures;
		private Button buttonOK;
		private Label label2;
		private ComboBox comboBoxSerialFormat;
		private GroupBox groupBoxSerialValidation;
		private CheckBox checkBoxOfflineActivation;
		private CheckBox checkBoxRequireActivation;
		/// <summary>
		/// Profile that the handlers change directly; the form keeps no copy of its own.
		/// </summary>
		internal Profile LicenseProfile;

		/// <summary>
		/// Generator that is told after each profile change; Load also switches its
		/// HonorSettingsChangedNotifications flag.
		/// </summary>
		internal CryptoLicenseGenerator licenseGenerator;

		internal LicenseSettingsForm()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.textBoxActivationKeyCount = new TextBox();
			this.comboBoxFeatures = new ComboBox();
			this.buttonOK = new Button();
			this.label2 = new Label();
			this.comboBoxSerialFormat = new ComboBox();
			this.groupBoxSerialValidation = new GroupBox();
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine = new CheckBox();
			this.checkBoxOfflineActivation = new CheckBox();
			this.checkBoxRequireActivation = new CheckBox();
			this.numericUpDownMinimumRunTimeDays = new NumericUpDown();
			this.checkBoxMinimumRunTimeDays = new CheckBox();
			this.checkBoxPerpetual = new CheckBox();
			this.groupBoxSerialValidation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDownMinimumRunTimeDays).BeginInit();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(7, 123);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(229, 37);
			this.label1.TabIndex = 1;
			this.label1.Text = "Number of activation keys(used with username)";
			this.textBoxActivationKeyCount.Location = new System.Drawing.Point(10, 163);
			this.textBoxActivationKeyCount.Name = "textBoxActivationKeyCount";
			this.textBoxActivationKeyCount.Size = new System.Drawing.Size(65, 20);
			this.textBoxActivationKeyCount.TabIndex = 2;
			this.textBoxActivationKeyCount.TextChanged += new System.EventHandler(this.textBoxActivationKeyCount_TextChanged);
			this.comboBoxFeatures.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxFeatures.FormattingEnabled = true;
			this.comboBoxFeatures.Items.AddRange(new object[] { "Features disabled", "Alphanumeric", "Numeric only" });
			this.comboBoxFeatures.Location = new System.Drawing.Point(84, 163);
			this.comboBoxFeatures.Name = "comboBoxFeatures";
			this.comboBoxFeatures.Size = new System.Drawing.Size(79, 21);
			this.comboBoxFeatures.TabIndex = 3;
			this.comboBoxFeatures.SelectedIndexChanged += new System.EventHandler(this.comboBoxFeatures_SelectedIndexChanged);
			this.buttonOK.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(195, 328);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(84, 29);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(7, 192);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Serial validation mode";
			this.comboBoxSerialFormat.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.comboBoxSerialFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxSerialFormat.FormattingEnabled = true;
			this.comboBoxSerialFormat.Location = new System.Drawing.Point(10, 208);
			this.comboBoxSerialFormat.Name = "comboBoxSerialFormat";
			this.comboBoxSerialFormat.Size = new System.Drawing.Size(270, 21);
			this.comboBoxSerialFormat.TabIndex = 5;
			this.comboBoxSerialFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxSerialFormat_SelectedIndexChanged);
			this.groupBoxSerialValidation.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.groupBoxSerialValidation.Controls.Add(this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine);
			this.groupBoxSerialValidation.Controls.Add(this.checkBoxOfflineActivation);
			this.groupBoxSerialValidation.Controls.Add(this.checkBoxRequireActivation);
			this.groupBoxSerialValidation.Location = new System.Drawing.Point(11, 11);
			this.groupBoxSerialValidation.Margin = new Padding(2);
			this.groupBoxSerialValidation.Name = "groupBoxSerialValidation";
			this.groupBoxSerialValidation.Padding = new Padding(2);
			this.groupBoxSerialValidation.Size = new System.Drawing.Size(268, 100);
			this.groupBoxSerialValidation.TabIndex = 0;
			this.groupBoxSerialValidation.TabStop = false;
			this.groupBoxSerialValidation.Text = "Activation";
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Location = new System.Drawing.Point(30, 60);
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Margin = new Padding(2);
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Name = "checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine";
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Size = new System.Drawing.Size(220, 36);
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.TabIndex = 1;
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Text = "GetLicenseFromProfile returns same license per machine";
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.UseVisualStyleBackColor = true;
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.CheckedChanged += new System.EventHandler(this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine_CheckedChanged);
			this.checkBoxOfflineActivation.AutoSize = true;
			this.checkBoxOfflineActivation.Location = new System.Drawing.Point(11, 39);
			this.checkBoxOfflineActivation.Margin = new Padding(2);
			this.checkBoxOfflineActivation.Name = "checkBoxOfflineActivation";
			this.checkBoxOfflineActivation.Size = new System.Drawing.Size(190, 17);
			this.checkBoxOfflineActivation.TabIndex = 1;
			this.checkBoxOfflineActivation.Text = "Allow offline activation (request/response file based)";
			this.checkBoxOfflineActivation.UseVisualStyleBackColor = true;
			this.checkBoxOfflineActivation.CheckedChanged += new System.EventHandler(this.checkBoxOfflineActivation_CheckedChanged);
			this.checkBoxRequireActivation.AutoSize = true;
			this.checkBoxRequireActivation.Location = new System.Drawing.Point(11, 20);
			this.checkBoxRequireActivation.Margin = new Padding(2);
			this.checkBoxRequireActivation.Name = "checkBoxRequireActivation";
			this.checkBoxRequireActivation.Size = new System.Drawing.Size(118, 17);
			this.checkBoxRequireActivation.TabIndex = 0;
			this.checkBoxRequireActivation.Text = "Require activation";
			this.checkBoxRequireActivation.UseVisualStyleBackColor = true;
			this.checkBoxRequireActivation.CheckedChanged += new System.EventHandler(this.checkBoxSerialKeyRequired_CheckedChanged);
			this.numericUpDownMinimumRunTimeDays.Location = new System.Drawing.Point(218, 240);
			this.numericUpDownMinimumRunTimeDays.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownMinimumRunTimeDays.Name = "numericUpDownMinimumRunTimeDays";
			this.numericUpDownMinimumRunTimeDays.Size = new System.Drawing.Size(62, 20);
			this.numericUpDownMinimumRunTimeDays.TabIndex = 10;
			this.numericUpDownMinimumRunTimeDays.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownMinimumRunTimeDays.ValueChanged += new System.EventHandler(this.numericUpDownMinimumRunTimeDays_ValueChanged);
			this.checkBoxMinimumRunTimeDays.AutoSize = true;
			this.checkBoxMinimumRunTimeDays.Location = new System.Drawing.Point(10, 241);
			this.checkBoxMinimumRunTimeDays.Name = "checkBoxMinimumRunTimeDays";
			this.checkBoxMinimumRunTimeDays.Size = new System.Drawing.Size(198, 17);
			this.checkBoxMinimumRunTimeDays.TabIndex = 12;
			this.checkBoxMinimumRunTimeDays.Text = "Require minimum run time of at least";
			this.checkBoxMinimumRunTimeDays.UseVisualStyleBackColor = true;
			this.checkBoxMinimumRunTimeDays.CheckedChanged += new System.EventHandler(this.checkBoxMinimumRunTimeDays_CheckedChanged);
			this.checkBoxPerpetual.Location = new System.Drawing.Point(10, 264);
			this.checkBoxPerpetual.Name = "checkBoxPerpetual";
			this.checkBoxPerpetual.Size = new System.Drawing.Size(269, 58);
			this.checkBoxPerpetual.TabIndex = 12;
			this.checkBoxPerpetual.Text = "Creates perpetual licenses. Applies to licenses created via UniqueID and UniqueIDList serial number modes Default is false.";
			this.checkBoxPerpetual.UseVisualStyleBackColor = true;
			this.checkBoxPerpetual.CheckedChanged += new System.EventHandler(this.checkBoxPerpetual_CheckedChanged);
			base.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(288, 367);
			base.Controls.Add(this.checkBoxPerpetual);
			base.Controls.Add(this.checkBoxMinimumRunTimeDays);
			base.Controls.Add(this.numericUpDownMinimumRunTimeDays);
			base.Controls.Add(this.groupBoxSerialValidation);
			base.Controls.Add(this.comboBoxSerialFormat);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.buttonOK);
			base.Controls.Add(this.comboBoxFeatures);
			base.Controls.Add(this.textBoxActivationKeyCount);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "LicenseSettingsForm";
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Generated License Settings";
			base.Load += new System.EventHandler(this.LicenseSettingsForm_Load);
			this.groupBoxSerialValidation.ResumeLayout(false);
			this.groupBoxSerialValidation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDownMinimumRunTimeDays).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
        private NumericUpDown numericUpDownMinimumRunTimeDays;
        private CheckBox checkBoxMinimumRunTimeDays;
        private CheckBox checkBoxPerpetual;
        private CheckBox checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine;

        /// <summary>
        /// Fires on every keystroke, so an empty or non-numeric box, such as "" or "12a", makes
        /// int.Parse throw. The catch block then shows the message and puts back the last value
        /// stored in the profile.
        /// </summary>
        private void textBoxActivationKeyCount_TextChanged(object sender, EventArgs e)
		{
			try
			{
				this.LicenseProfile.ActivationKeyCount = int.Parse(this.textBoxActivationKeyCount.Text);
				this.licenseGenerator.NotifySettingsChanged();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("The activation key count value is invalid, valid values are 1-9999", "Invalid field value", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				// Setting Text raises this handler again, and that nested call parses the restored
				// number without error.
				this.textBoxActivationKeyCount.Text = this.LicenseProfile.ActivationKeyCount.ToString();
			}
		}

		private void comboBoxFeatures_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Casts the list position straight to DisplayMode, so item order must match the enum:
			// position 2, "Numeric only", becomes value 2.
			this.LicenseProfile.FeatureOption = (DisplayMode)this.comboBoxFeatures.SelectedIndex;
			this.licenseGenerator.NotifySettingsChanged();
		}

		private void LicenseSettingsForm_Load(object sender, EventArgs e)
		{
			// Every assignment below raises a change handler that writes back to the profile and
			// notifies the generator. Switching notifications off stops the form's own setup from
			// counting as a settings change.
			this.licenseGenerator.HonorSettingsChangedNotifications = false;
			this.checkBoxOfflineActivation.Checked = this.LicenseProfile.OfflineActivation;
			this.checkBoxRequireActivation.Checked = this.LicenseProfile.RequireActivation;
			this.textBoxActivationKeyCount.Text = this.LicenseProfile.ActivationKeyCount.ToString();
			this.comboBoxFeatures.SelectedIndex = (int)this.LicenseProfile.FeatureOption;
			// Items are added here, before SelectedIndex is set, and each position maps directly
			// to a SerialValidationMode value.
			this.comboBoxSerialFormat.Items.Add("Alphanumeric");
			this.comboBoxSerialFormat.Items.Add("Numeric");
			this.comboBoxSerialFormat.Items.Add("Alphabetic");
			this.comboBoxSerialFormat.SelectedIndex = (int)this.LicenseProfile.SerialValidationMode;
			// Maximum must be raised before Value is assigned, since a stored value above the
			// default maximum of 100 would throw. 32767 also keeps the short cast in the
			// ValueChanged handler in range.
			this.numericUpDownMinimumRunTimeDays.Maximum = new decimal(32767);
			this.checkBoxMinimumRunTimeDays.Checked = this.LicenseProfile.MinimumRunTimeEnabled;
			this.numericUpDownMinimumRunTimeDays.Value = this.LicenseProfile.MinimumRunTimeDays;
			this.checkBoxPerpetual.Checked = this.LicenseProfile.Perpetual;
            this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Checked = this.LicenseProfile.GetLicenseFromProfileReturnsSameLicensePerMachine;
            // Enabled states are set only after all the checkboxes hold their loaded values.
            this.UpdateEnabledStates();
            this.licenseGenerator.HonorSettingsChangedNotifications = true;
            base.Icon = Helpers.CreateIconFromResource(IconResources.PropertiesHS);
			// Fixes the current size as the smallest size the dialog can take.
			this.MinimumSize = base.Size;
		}

		private void comboBoxSerialFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.SerialValidationMode = (SerialValidationMode)this.comboBoxSerialFormat.SelectedIndex;
			this.licenseGenerator.NotifySettingsChanged();
		}

		private void checkBoxOfflineActivation_CheckedChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.OfflineActivation = this.checkBoxOfflineActivation.Checked;
			this.licenseGenerator.NotifySettingsChanged();
			this.UpdateEnabledStates();
		}

		private void checkBoxSerialKeyRequired_CheckedChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.RequireActivation = this.checkBoxRequireActivation.Checked;
			this.licenseGenerator.NotifySettingsChanged();
		}

		private void numericUpDownMinimumRunTimeDays_ValueChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.MinimumRunTimeDays = (short)this.numericUpDownMinimumRunTimeDays.Value;
			this.licenseGenerator.NotifySettingsChanged();
		}

		private void checkBoxMinimumRunTimeDays_CheckedChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.MinimumRunTimeEnabled = this.checkBoxMinimumRunTimeDays.Checked;
			this.licenseGenerator.NotifySettingsChanged();
            this.UpdateEnabledStates();
        }

		private void checkBoxPerpetual_CheckedChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.Perpetual = this.checkBoxPerpetual.Checked;
			this.licenseGenerator.NotifySettingsChanged();
		}

		/// <summary>
		/// Turns the day count on only while the minimum run time box is checked. Turns the
		/// same-license-per-machine option on only while offline activation is checked.
		/// </summary>
		private void UpdateEnabledStates()
		{
			this.numericUpDownMinimumRunTimeDays.Enabled = this.checkBoxMinimumRunTimeDays.Checked;
			this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Enabled = this.checkBoxOfflineActivation.Checked;
        }

		private void checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine_CheckedChanged(object sender, EventArgs e)
		{
			this.LicenseProfile.GetLicenseFromProfileReturnsSameLicensePerMachine = this.checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine.Checked;
			this.licenseGenerator.NotifySettingsChanged();
		}
	}
}
