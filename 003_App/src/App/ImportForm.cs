/*
 * A dialog that either takes a destination file and key length for a new license key, or takes a
 * registered machine code or a license file to transfer. The constructor stores the owner and the
 * flags. The Load handler then sets the title, fills the machine list from the owner's settings,
 * proposes an unused file name, and removes or selects tabs according to the flags. The dialog's
 * results are left in SelectedPath and selectedSize. UpdateOkButton keeps Generate enabled only on
 * the key-file tab, or when a machine is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Web;
using LogicNP.CryptoLicensing;

namespace App
{
	class ImportForm: Form
	{
		private IContainer components;
		internal NumericUpDown lengthBox;
		internal TextBox PathBox;
		internal Label LengthLabel;
		internal new Button CancelButton;
		internal Button OkButton;
		internal Label PathLabel;
		internal Button BrowseSaveButton;
		internal Label UnitLabel;
		internal TabControl Tabs;
		internal TabPage SavePage;
		internal TabPage OpenPage;
		internal Button BrowseOpenButton;
		internal ListView ItemList;
		internal ColumnHeader NameColumn;
		private ImageList tabImages;
		internal Label HintLabel;
		private Label ImportLabel;
		private Label WarningLabel;
		private LicenseGeneratorForm generatorForm;
		private ImportFlags flags;
		internal string SelectedPath;
		/// <summary>
		/// Tracks lengthBox; 384 matches both the designer default and the value set again on Load.
		/// </summary>
		internal int selectedSize = 384;

		internal ImportForm(LicenseGeneratorForm owner, ImportFlags importFlags)
		{
			InitializeComponent();

			generatorForm = owner;
			flags = importFlags;

			// In a limited edition the FullAccess flag is dropped, even if the caller passed it.
			if (CryptoLicenseGenerator.IsLimitedEdition())
				flags &= ~ImportFlags.FullAccess;

			ShowInTaskbar = ((importFlags & ImportFlags.ShowInTaskbar) != 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportForm));
			this.LengthLabel = new Label();
			this.lengthBox = new NumericUpDown();
			this.CancelButton = new Button();
			this.OkButton = new Button();
			this.PathLabel = new Label();
			this.PathBox = new TextBox();
			this.BrowseSaveButton = new Button();
			this.UnitLabel = new Label();
			this.Tabs = new TabControl();
			this.SavePage = new TabPage();
			this.HintLabel = new Label();
			this.OpenPage = new TabPage();
			this.ImportLabel = new Label();
			this.ItemList = new ListView();
			this.NameColumn = new ColumnHeader();
			this.BrowseOpenButton = new Button();
			this.tabImages = new ImageList(this.components);
			this.WarningLabel = new Label();
			((System.ComponentModel.ISupportInitialize)(this.lengthBox)).BeginInit();
			this.Tabs.SuspendLayout();
			this.SavePage.SuspendLayout();
			this.OpenPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// LengthLabel
			// 
			this.LengthLabel.Location = new System.Drawing.Point(12, 75);
			this.LengthLabel.Name = "LengthLabel";
			this.LengthLabel.Size = new System.Drawing.Size(87, 22);
			this.LengthLabel.TabIndex = 3;
			this.LengthLabel.Text = "Key length";
			// 
			// lengthBox
			// 
			this.lengthBox.Increment = new decimal(new int[] {
            8,
            0,
            0,
            0});
			this.lengthBox.Location = new System.Drawing.Point(105, 74);
			this.lengthBox.Maximum = new decimal(new int[] {
            3072,
            0,
            0,
            0});
			this.lengthBox.Minimum = new decimal(new int[] {
            64,
            0,
            0,
            0});
			this.lengthBox.Name = "lengthBox";
			this.lengthBox.Size = new System.Drawing.Size(72, 20);
			this.lengthBox.TabIndex = 4;
			this.lengthBox.Value = new decimal(new int[] {
            384,
            0,
            0,
            0});
			this.lengthBox.ValueChanged += new System.EventHandler(this.lengthBox_ValueChanged);
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(561, 375);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(81, 23);
			this.CancelButton.TabIndex = 3;
			this.CancelButton.Text = "&Close";
			this.CancelButton.UseVisualStyleBackColor = true;
			// 
			// OkButton
			// 
			this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(474, 375);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(81, 23);
			this.OkButton.TabIndex = 2;
			this.OkButton.Text = "&Generate";
			this.OkButton.UseVisualStyleBackColor = true;
			// 
			// PathLabel
			// 
			this.PathLabel.Location = new System.Drawing.Point(12, 24);
			this.PathLabel.Name = "PathLabel";
			this.PathLabel.Size = new System.Drawing.Size(251, 13);
			this.PathLabel.TabIndex = 0;
			this.PathLabel.Text = "Save license to file:";
			// 
			// PathBox
			// 
			this.PathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.PathBox.Location = new System.Drawing.Point(12, 40);
			this.PathBox.Name = "PathBox";
			this.PathBox.Size = new System.Drawing.Size(564, 20);
			this.PathBox.TabIndex = 1;
			// 
			// BrowseSaveButton
			// 
			this.BrowseSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BrowseSaveButton.Image = IconResources.openHS;
			this.BrowseSaveButton.Location = new System.Drawing.Point(585, 38);
			this.BrowseSaveButton.Name = "BrowseSaveButton";
			this.BrowseSaveButton.Size = new System.Drawing.Size(31, 22);
			this.BrowseSaveButton.TabIndex = 2;
			this.BrowseSaveButton.UseVisualStyleBackColor = true;
			this.BrowseSaveButton.Click += new System.EventHandler(this.BrowseSaveButton_Click);
			// 
			// UnitLabel
			// 
			this.UnitLabel.AutoSize = true;
			this.UnitLabel.Location = new System.Drawing.Point(183, 76);
			this.UnitLabel.Name = "UnitLabel";
			this.UnitLabel.Size = new System.Drawing.Size(23, 13);
			this.UnitLabel.TabIndex = 5;
			this.UnitLabel.Text = "bits";
			// 
			// Tabs
			// 
			this.Tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Tabs.Controls.Add(this.SavePage);
			this.Tabs.Controls.Add(this.OpenPage);
			this.Tabs.ImageList = this.tabImages;
			this.Tabs.Location = new System.Drawing.Point(12, 12);
			this.Tabs.Name = "Tabs";
			this.Tabs.SelectedIndex = 0;
			this.Tabs.Size = new System.Drawing.Size(630, 241);
			this.Tabs.TabIndex = 0;
			this.Tabs.SelectedIndexChanged += new System.EventHandler(this.Tabs_SelectedIndexChanged);
			// 
			// SavePage
			// 
			this.SavePage.Controls.Add(this.PathLabel);
			this.SavePage.Controls.Add(this.HintLabel);
			this.SavePage.Controls.Add(this.UnitLabel);
			this.SavePage.Controls.Add(this.LengthLabel);
			this.SavePage.Controls.Add(this.BrowseSaveButton);
			this.SavePage.Controls.Add(this.lengthBox);
			this.SavePage.Controls.Add(this.PathBox);
			this.SavePage.ImageIndex = 0;
			this.SavePage.Location = new System.Drawing.Point(4, 23);
			this.SavePage.Name = "SavePage";
			this.SavePage.Padding = new System.Windows.Forms.Padding(3);
			this.SavePage.Size = new System.Drawing.Size(622, 214);
			this.SavePage.TabIndex = 0;
			this.SavePage.Text = "License key file";
			this.SavePage.UseVisualStyleBackColor = true;
			// 
			// HintLabel
			// 
			this.HintLabel.AutoSize = true;
			this.HintLabel.ForeColor = System.Drawing.SystemColors.GrayText;
			this.HintLabel.Location = new System.Drawing.Point(12, 106);
			this.HintLabel.Name = "HintLabel";
			this.HintLabel.Size = new System.Drawing.Size(350, 13);
			this.HintLabel.TabIndex = 6;
			this.HintLabel.Text = "This license generator can only generate EVALUATION license key files.";
			// 
			// OpenPage
			// 
			this.OpenPage.Controls.Add(this.ImportLabel);
			this.OpenPage.Controls.Add(this.ItemList);
			this.OpenPage.Controls.Add(this.BrowseOpenButton);
			this.OpenPage.ImageIndex = 1;
			this.OpenPage.Location = new System.Drawing.Point(4, 23);
			this.OpenPage.Name = "OpenPage";
			this.OpenPage.Padding = new System.Windows.Forms.Padding(3);
			this.OpenPage.Size = new System.Drawing.Size(622, 214);
			this.OpenPage.TabIndex = 1;
			this.OpenPage.Text = "Transfer license";
			this.OpenPage.UseVisualStyleBackColor = true;
			// 
			// ImportLabel
			// 
			this.ImportLabel.AutoSize = true;
			this.ImportLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ImportLabel.Location = new System.Drawing.Point(6, 11);
			this.ImportLabel.Name = "ImportLabel";
			this.ImportLabel.Size = new System.Drawing.Size(226, 13);
			this.ImportLabel.TabIndex = 0;
			this.ImportLabel.Text = "Import license from registered machines:";
			// 
			// ItemList
			// 
			this.ItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ItemList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumn});
			this.ItemList.FullRowSelect = true;
			this.ItemList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ItemList.HideSelection = false;
			this.ItemList.Location = new System.Drawing.Point(6, 33);
			this.ItemList.MultiSelect = false;
			this.ItemList.Name = "ItemList";
			this.ItemList.Size = new System.Drawing.Size(610, 131);
			this.ItemList.TabIndex = 1;
			this.ItemList.UseCompatibleStateImageBehavior = false;
			this.ItemList.View = System.Windows.Forms.View.Details;
			this.ItemList.DoubleClick += new System.EventHandler(this.ItemList_DoubleClick);
			this.ItemList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.ItemList_ItemSelectionChanged);
			// 
			// NameColumn
			// 
			this.NameColumn.Text = "HID";
			this.NameColumn.Width = 727;
			// 
			// BrowseOpenButton
			// 
			this.BrowseOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BrowseOpenButton.Image = IconResources.openHS;
			this.BrowseOpenButton.Location = new System.Drawing.Point(6, 170);
			this.BrowseOpenButton.Name = "BrowseOpenButton";
			this.BrowseOpenButton.Size = new System.Drawing.Size(226, 29);
			this.BrowseOpenButton.TabIndex = 2;
			this.BrowseOpenButton.Text = "Import license from .between file";
			this.BrowseOpenButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.BrowseOpenButton.UseVisualStyleBackColor = true;
			this.BrowseOpenButton.Click += new System.EventHandler(this.BrowseOpenButton_Click);
			// 
			// tabImages
			// 
			this.tabImages.ImageStream = (global::System.Windows.Forms.ImageListStreamer)resources.GetObject("tabImages.ImageStream");
			this.tabImages.TransparentColor = System.Drawing.Color.Transparent;
			this.tabImages.Images.SetKeyName(0, "generator.png");
			this.tabImages.Images.SetKeyName(1, "db_sync.png");
			// 
			// WarningLabel
			// 
			this.WarningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.WarningLabel.BackColor = System.Drawing.SystemColors.Info;
			this.WarningLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.WarningLabel.ForeColor = System.Drawing.SystemColors.InfoText;
			this.WarningLabel.Location = new System.Drawing.Point(12, 256);
			this.WarningLabel.Name = "WarningLabel";
			this.WarningLabel.Padding = new System.Windows.Forms.Padding(3, 5, 5, 5);
			this.WarningLabel.Size = new System.Drawing.Size(630, 112);
			this.WarningLabel.TabIndex = 1;
			this.WarningLabel.Text = resources.GetString("cb98c088102e0b0805284c8b63e54fe58.Text");
			// 
			// Generator
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.CancelButton;
			this.ClientSize = new System.Drawing.Size(654, 406);
			this.Controls.Add(this.WarningLabel);
			this.Controls.Add(this.Tabs);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.CancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Generator";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Create License Key";
			this.Load += new System.EventHandler(this.ImportForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.lengthBox)).EndInit();
			this.Tabs.ResumeLayout(false);
			this.SavePage.ResumeLayout(false);
			this.SavePage.PerformLayout();
			this.OpenPage.ResumeLayout(false);
			this.OpenPage.PerformLayout();
			this.ResumeLayout(false);

		}

		private void ImportForm_Load(object sender, EventArgs e)
		{
			try
			{
				this.Icon = Helpers.CreateIconFromResource(IconResources.key);

				// Both pages give "Create License Key", KeyFilePage alone gives "Import Registered
				// Machines", and anything else gives "Transfer License Key".
				if ((flags & (ImportFlags.KeyFilePage | ImportFlags.TransferPage)) == (ImportFlags.KeyFilePage | ImportFlags.TransferPage))
					Text = "Create License Key";
				else if ((flags & ImportFlags.KeyFilePage) != 0)
					Text = "Import Registered Machines";
				else
					Text = "Transfer License Key";

				// The maximum is capped before Value is set, so 384 fits either limit.
				this.lengthBox.Maximum = CryptoLicenseGenerator.IsKeyLengthRestricted() ? 384 : 3072;

				// The designed size becomes the minimum, so the dialog cannot be shrunk below its
				// layout.
				MinimumSize = Size;

				this.lengthBox.Value = new decimal(384);

				foreach (string machineCode in generatorForm.Settings.MachineCodes)
					this.ItemList.Items.Add(machineCode);

				// A width of -2 makes the single column autosize to the list.
				this.ItemList.Columns[0].Width = -2;

				try
				{
					string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
						"Licenses");
					if (!Directory.Exists(path))
						Directory.CreateDirectory(path);
					string file = null;
					// Takes the first LicenseN.lic that does not exist yet. For example, if
					// License1 and License2 exist, it proposes License3.lic. If all 999 names
					// exist, License999.lic is proposed anyway.
					for (int i = 1; i < 1000; i++)
					{
						file = "License" + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".lic";
						file = Path.Combine(path, file);
						if (!File.Exists(file))
							break;
					}
					this.PathBox.Text = file;
				}
				catch
				{

				}

				if ((flags & ImportFlags.KeyFilePage) == 0)
					this.Tabs.TabPages.Remove(this.SavePage);

				if ((flags & ImportFlags.TransferPage) == 0)
					this.Tabs.TabPages.Remove(this.OpenPage);

				// With AutoSelectPage, the transfer tab is preferred only when there are machine
				// codes to show.
				if ((flags & ImportFlags.AutoSelectPage) != 0)
					if (this.ItemList.Items.Count > 0)
						this.Tabs.SelectedTab = this.OpenPage;
					else
						this.Tabs.SelectedTab = this.SavePage;

				if (this.Tabs.SelectedTab == this.OpenPage)
					if (this.ItemList.Items.Count > 0)
					{
						// Selecting the first item raises ItemSelectionChanged, which sets
						// SelectedPath.
						this.ItemList.Items[0].Selected = true;
						this.ItemList.Focus();
						this.ItemList.Select();
					}

				UpdateOkButton();
			}
			catch
			{

			}
		}

		private void lengthBox_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				selectedSize = (int)this.lengthBox.Value;

				// Rounds down to a multiple of 8. For example, 391 becomes 384. Setting Value runs
				// this handler again, which then stores 384 in selectedSize.
				if (this.lengthBox.Value % 8 != 0)
				{
					int keyLength = (int)this.lengthBox.Value;
					keyLength = (keyLength / 8) * 8;
					this.lengthBox.Value = keyLength;
				}
			}
			catch
			{

			}
		}

		private void BrowseSaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog fd = new SaveFileDialog();
				fd.Filter = string.Format("{0} Files (*{0})|*{0}|All Files (*.*)|*.*",
					".lic");
				if (fd.ShowDialog(this) == DialogResult.OK)
				{
					this.PathBox.Text = fd.FileName;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Browse", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void BrowseOpenButton_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog fd = new OpenFileDialog();
			    fd.Filter = string.Format("{0} Files (*{0})|*{0}|All Files (*.*)|*.*",
                    ".lic");
				if (fd.ShowDialog(this) == DialogResult.OK)
				{
					// The chosen file becomes SelectedPath, and the dialog closes with OK at once,
					// without pressing Generate.
					SelectedPath = fd.FileName;
					this.DialogResult = DialogResult.OK;
					Close();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Browse", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ItemList_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// Accepts only when a row is selected; SelectedPath was already set by the
				// selection handler.
				if (ItemList.SelectedItems.Count > 0)
				{
					this.DialogResult = DialogResult.OK;
					Close();
				}
			}
			catch
			{

			}
		}

		private void ImportForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void ItemList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			// For list rows, SelectedPath holds the machine code text rather than a file path. It
			// is cleared to empty when nothing is selected.
			if (ItemList.SelectedItems.Count > 0)
				SelectedPath = ItemList.SelectedItems[0].Text;
			else
				SelectedPath = "";
			UpdateOkButton();
		}

		private void UpdateOkButton()
		{
			// On the key-file tab Generate is always enabled; on the transfer tab it needs a
			// selected machine.
			this.OkButton.Enabled = this.Tabs.SelectedTab == this.SavePage ||
				this.ItemList.SelectedItems.Count > 0;
		}

		private void Tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Switching tabs changes which rule enables Generate.
			UpdateOkButton();
		}
	}
}
