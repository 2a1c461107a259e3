/*
 * Lets the user edit the license key settings held in a LicenseSettingsPlugin. Each text box and
 * radio pair writes its value into Settings and then calls
 * Settings.Generator.NotifySettingsChanged. OnLoad works the other way, copying Settings into the
 * controls while notifications are switched off. The Browse buttons only fill a text box and leave
 * the TextChanged handler to carry the path into Settings.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;

namespace App
{
	internal class OptionsControl:System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Each handler writes one property of this object and then notifies its Generator, so it
		/// must be assigned before the control loads.
		/// </summary>
		internal LicenseSettingsPlugin Settings;

		private System.Windows.Forms.TextBox textBoxPrivateKeyFilePath;
		private System.Windows.Forms.Button buttonBrowsePrivateKeyFile;
		private System.Windows.Forms.TextBox textBoxPublicKeyFilePath;
		private System.Windows.Forms.Button buttonBrowsePublicKeyFile;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioButtonPrivateInMemory;
		private System.Windows.Forms.RadioButton radioButtonPrivateInFile;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonPublicVBPowerPacks;
		private System.Windows.Forms.RadioButton radioButtonPublicDotNet;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.ComponentModel.IContainer components;

		internal OptionsControl()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxPrivateKeyFilePath = new System.Windows.Forms.TextBox();
			this.buttonBrowsePrivateKeyFile = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxPublicKeyFilePath = new System.Windows.Forms.TextBox();
			this.buttonBrowsePublicKeyFile = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.radioButtonPrivateInMemory = new System.Windows.Forms.RadioButton();
			this.radioButtonPrivateInFile = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonPublicVBPowerPacks = new System.Windows.Forms.RadioButton();
			this.radioButtonPublicDotNet = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			//
			// textBoxPrivateKeyFilePath
			//
			this.textBoxPrivateKeyFilePath.Location = new System.Drawing.Point(6, 26);
			this.textBoxPrivateKeyFilePath.Name = "textBoxPrivateKeyFilePath";
			this.textBoxPrivateKeyFilePath.Size = new System.Drawing.Size(380, 20);
			this.textBoxPrivateKeyFilePath.TabIndex = 0;
			this.textBoxPrivateKeyFilePath.TextChanged += new System.EventHandler(this.OnPrivateKeyPathChanged);
			//
			// buttonBrowsePrivateKeyFile
			//
			this.buttonBrowsePrivateKeyFile.Location = new System.Drawing.Point(392, 25);
			this.buttonBrowsePrivateKeyFile.Name = "buttonBrowsePrivateKeyFile";
			this.buttonBrowsePrivateKeyFile.Size = new System.Drawing.Size(78, 20);
			this.buttonBrowsePrivateKeyFile.TabIndex = 1;
			this.buttonBrowsePrivateKeyFile.Text = "Browse...";
			this.buttonBrowsePrivateKeyFile.UseVisualStyleBackColor = true;
			this.buttonBrowsePrivateKeyFile.Click += new System.EventHandler(this.OnBrowsePrivateKeyFile);
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(163, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Private Key File for License Signing:";
			//
			// textBoxPublicKeyFilePath
			//
			this.textBoxPublicKeyFilePath.Location = new System.Drawing.Point(7, 145);
			this.textBoxPublicKeyFilePath.Name = "textBoxPublicKeyFilePath";
			this.textBoxPublicKeyFilePath.Size = new System.Drawing.Size(380, 20);
			this.textBoxPublicKeyFilePath.TabIndex = 4;
			this.textBoxPublicKeyFilePath.TextChanged += new System.EventHandler(this.OnPublicKeyFilePathChanged);
			//
			// buttonBrowsePublicKeyFile
			//
			this.buttonBrowsePublicKeyFile.Location = new System.Drawing.Point(393, 145);
			this.buttonBrowsePublicKeyFile.Name = "buttonPublicKeyFile";
			this.buttonBrowsePublicKeyFile.Size = new System.Drawing.Size(78, 20);
			this.buttonBrowsePublicKeyFile.TabIndex = 5;
			this.buttonBrowsePublicKeyFile.Text = "Browse...";
			this.buttonBrowsePublicKeyFile.UseVisualStyleBackColor = true;
			this.buttonBrowsePublicKeyFile.Click += new System.EventHandler(this.OnBrowsePublicKeyFile);
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(130, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Public Key File for Licensing:";
			//
			// radioButtonPrivateInMemory
			//
			this.radioButtonPrivateInMemory.AutoSize = true;
			this.radioButtonPrivateInMemory.Location = new System.Drawing.Point(8, 41);
			this.radioButtonPrivateInMemory.Name = "radioButtonPrivateInMemory";
			this.radioButtonPrivateInMemory.Size = new System.Drawing.Size(126, 17);
			this.radioButtonPrivateInMemory.TabIndex = 3;
			this.radioButtonPrivateInMemory.Text = "Private Key in Memory";
			this.radioButtonPrivateInMemory.UseVisualStyleBackColor = true;
			this.radioButtonPrivateInMemory.CheckedChanged += new System.EventHandler(this.OnPrivateInMemory);
			//
			// radioButtonPrivateInFile
			//
			this.radioButtonPrivateInFile.AutoSize = true;
			this.radioButtonPrivateInFile.Checked = true;
			this.radioButtonPrivateInFile.Location = new System.Drawing.Point(8, 18);
			this.radioButtonPrivateInFile.Name = "radioButtonPrivateInFile";
			this.radioButtonPrivateInFile.Size = new System.Drawing.Size(162, 17);
			this.radioButtonPrivateInFile.TabIndex = 2;
			this.radioButtonPrivateInFile.TabStop = true;
			this.radioButtonPrivateInFile.Text = "File Path to Private Key File";
			this.radioButtonPrivateInFile.UseVisualStyleBackColor = true;
			this.radioButtonPrivateInFile.CheckedChanged += new System.EventHandler(this.OnPrivateInFile);
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.radioButtonPublicVBPowerPacks);
			this.groupBox1.Controls.Add(this.radioButtonPublicDotNet);
			this.groupBox1.Location = new System.Drawing.Point(208, 51);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Size = new System.Drawing.Size(178, 67);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Public Key File Format";
			//
			// radioButtonPublicVBPowerPacks
			//
			this.radioButtonPublicVBPowerPacks.AutoSize = true;
			this.radioButtonPublicVBPowerPacks.Location = new System.Drawing.Point(18, 40);
			this.radioButtonPublicVBPowerPacks.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.radioButtonPublicVBPowerPacks.Name = "radioButtonPublicVBPowerPacks";
			this.radioButtonPublicVBPowerPacks.Size = new System.Drawing.Size(62, 17);
			this.radioButtonPublicVBPowerPacks.TabIndex = 0;
			this.radioButtonPublicVBPowerPacks.Text = "VB 2008";
			this.radioButtonPublicVBPowerPacks.UseVisualStyleBackColor = true;
			this.radioButtonPublicVBPowerPacks.CheckedChanged += new System.EventHandler(this.OnPublicVBPowerPacks);
			//
			// radioButtonPublicDotNet
			//
			this.radioButtonPublicDotNet.AutoSize = true;
			this.radioButtonPublicDotNet.Checked = true;
			this.radioButtonPublicDotNet.Location = new System.Drawing.Point(17, 18);
			this.radioButtonPublicDotNet.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.radioButtonPublicDotNet.Name = "radioButtonPublicDotNet";
			this.radioButtonPublicDotNet.Size = new System.Drawing.Size(70, 17);
			this.radioButtonPublicDotNet.TabIndex = 0;
			this.radioButtonPublicDotNet.TabStop = true;
			this.radioButtonPublicDotNet.Text = ".NET 2.0";
			this.radioButtonPublicDotNet.UseVisualStyleBackColor = true;
			this.radioButtonPublicDotNet.CheckedChanged += new System.EventHandler(this.OnPublicDotNet);
			//
			// groupBox2
			//
			this.groupBox2.Controls.Add(this.radioButtonPrivateInMemory);
			this.groupBox2.Controls.Add(this.radioButtonPrivateInFile);
			this.groupBox2.Location = new System.Drawing.Point(5, 50);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox2.Size = new System.Drawing.Size(198, 68);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Private Key";
			//
			// OptionsControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxPublicKeyFilePath);
			this.Controls.Add(this.buttonBrowsePublicKeyFile);
			this.Controls.Add(this.textBoxPrivateKeyFilePath);
			this.Controls.Add(this.buttonBrowsePrivateKeyFile);
			this.Controls.Add(this.label3);
			this.Name = "ControlBasic";
			this.Size = new System.Drawing.Size(629, 318);
			this.Load += new System.EventHandler(this.OnLoad);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			if (LicenseGeneratorForm.HelpTips != null)
			{
				LicenseGeneratorForm.HelpTips.SetToolTip(this.radioButtonPrivateInFile, "You must use this option if you want to use online activation (recommended)."); ;
				LicenseGeneratorForm.HelpTips.SetToolTip(this.radioButtonPrivateInMemory, "Use this option if you want to use offline activation.");
				LicenseGeneratorForm.HelpTips.SetToolTip(this.textBoxPublicKeyFilePath, "This public key file will be embedded into your project and shipped with your product.");
				LicenseGeneratorForm.HelpTips.SetToolTip(this.label3, "This public key file will be embedded into your project and shipped with your product.");
			}

			// Setting Text and Checked below raises the change handlers, which write back into
			// Settings and notify. Switching notifications off keeps the load from reporting
			// values it is only copying in.
			this.Settings.Generator.HonorSettingsChangedNotifications = false;

			// TemplatePath feeds the private-key box and OutputPath the public-key box, matching
			// the handlers that write them back.
			this.textBoxPrivateKeyFilePath.Text = this.Settings.TemplatePath;
			this.textBoxPublicKeyFilePath.Text = this.Settings.OutputPath;

			// Any OutputKind other than InFile selects the in-memory option.
			if (this.Settings.OutputKind == OutputMode.InFile)
				this.radioButtonPrivateInFile.Checked = true;
			else
				this.radioButtonPrivateInMemory.Checked = true;

			// Any WriteBehavior other than VBPowerPacks selects the .NET 2.0 option.
			if (this.Settings.WriteBehavior == WriteMode.VBPowerPacks)
				this.radioButtonPublicVBPowerPacks.Checked = true;
			else
				this.radioButtonPublicDotNet.Checked = true;

			// Turned back on only after every control holds its loaded value, so later user edits
			// are reported again.
			this.Settings.Generator.HonorSettingsChangedNotifications = true;
		}

		private void OnBrowsePublicKeyFile(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "Public key files|*.key;*.snk|All files (*.*)|*.*";
				dlg.Multiselect = false;
				// Only an OK result changes the text box; setting its Text then runs
				// OnPublicKeyFilePathChanged, which stores the path and notifies.
				if (dlg.ShowDialog(this) == DialogResult.OK)
					this.textBoxPublicKeyFilePath.Text = dlg.FileName;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Browse", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnBrowsePrivateKeyFile(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "Public key files|*.key;*.snk|All files (*.*)|*.*";
				dlg.Multiselect = false;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					this.textBoxPrivateKeyFilePath.Text = dlg.FileName;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Browse", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Runs on every edit of the text, so TemplatePath tracks the box exactly, and an empty box
		/// gives an empty path.
		/// </summary>
		private void OnPrivateKeyPathChanged(object sender, System.EventArgs e)
		{
			this.Settings.TemplatePath = this.textBoxPrivateKeyFilePath.Text;
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnPublicKeyFilePathChanged(object sender, System.EventArgs e)
		{
			this.Settings.OutputPath = this.textBoxPublicKeyFilePath.Text;
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnPrivateInFile(object sender, System.EventArgs e)
		{
			this.Settings.OutputKind = OutputMode.InFile;
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnPrivateInMemory(object sender, System.EventArgs e)
		{
			this.Settings.OutputKind = OutputMode.InMemory;
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnSettingsChanged(object sender, System.EventArgs e)
		{
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnPublicDotNet(object sender, System.EventArgs e)
		{
			// Both format handlers fire when the selection flips, so each one derives the mode
			// from its own Checked state. When VB 2008 is checked, this handler sees false and
			// stores VBPowerPacks, which is the same value the other handler stores.
			this.Settings.WriteBehavior = this.radioButtonPublicDotNet.Checked ? WriteMode.DotNet : WriteMode.VBPowerPacks;
			this.Settings.Generator.NotifySettingsChanged();
		}

		private void OnPublicVBPowerPacks(object sender, System.EventArgs e)
		{
			this.Settings.WriteBehavior = this.radioButtonPublicVBPowerPacks.Checked ? WriteMode.VBPowerPacks : WriteMode.DotNet;
			this.Settings.Generator.NotifySettingsChanged();
		}
	}
}
