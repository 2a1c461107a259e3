using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using LogicNP.CryptoLicensing;

namespace App
{
    partial class MainForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.labelLicenseGenerator = new System.Windows.Forms.Label();
            this.textBoxGeneratorName = new System.Windows.Forms.TextBox();
            this.listBoxClasses = new System.Windows.Forms.ListBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.contextMenuStripGenerator = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddClass = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRemoveClass = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelWarning = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGeneratorOptions = new System.Windows.Forms.TabPage();
            this.checkBoxAddCheckCode = new System.Windows.Forms.CheckBox();
            this.tabPageLicenseService = new System.Windows.Forms.TabPage();
            this.labelLicenseServerURLLink = new System.Windows.Forms.Label();
            this.textBoxSettingsFilePath = new System.Windows.Forms.TextBox();
            this.labelLicenseServer = new System.Windows.Forms.Label();
            this.btnUpdateService = new System.Windows.Forms.Button();
            this.textBoxURL = new System.Windows.Forms.TextBox();
            this.labelURL = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.labelRandomization = new System.Windows.Forms.Label();
            this.checkBoxBoostRandomization = new System.Windows.Forms.CheckBox();
            this.numericUpDownNumberOfRandomBytes = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tabPageGeneratorClasses = new System.Windows.Forms.TabPage();
            this.tabPageKeyPairs = new System.Windows.Forms.TabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonKeyPairs = new System.Windows.Forms.Button();
            this.listViewKeyPairs = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStrength = new System.Windows.Forms.ColumnHeader();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripPairs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemGenerate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSetName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripGenerator.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageGeneratorOptions.SuspendLayout();
            this.tabPageLicenseService.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfRandomBytes)).BeginInit();
            this.tabPageGeneratorClasses.SuspendLayout();
            this.tabPageKeyPairs.SuspendLayout();
            this.contextMenuStripPairs.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelLicenseGenerator
            // 
            this.labelLicenseGenerator.AutoSize = true;
            this.labelLicenseGenerator.Location = new System.Drawing.Point(14, 14);
            this.labelLicenseGenerator.Name = "labelLicenseGenerator";
            this.labelLicenseGenerator.Size = new System.Drawing.Size(71, 13);
            this.labelLicenseGenerator.TabIndex = 0;
            this.labelLicenseGenerator.Text = "Generator &Name";
            // 
            // textBoxGeneratorName
            // 
            this.textBoxGeneratorName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGeneratorName.Location = new System.Drawing.Point(92, 11);
            this.textBoxGeneratorName.Name = "textBoxGeneratorName";
            this.textBoxGeneratorName.Size = new System.Drawing.Size(481, 20);
            this.textBoxGeneratorName.TabIndex = 1;
            this.textBoxGeneratorName.TextChanged += new System.EventHandler(this.textBoxGeneratorName_TextChanged);
            // 
            // listBoxClasses
            // 
            this.listBoxClasses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxClasses.FormattingEnabled = true;
            this.listBoxClasses.Location = new System.Drawing.Point(13, 36);
            this.listBoxClasses.Name = "listBoxClasses";
            this.listBoxClasses.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxClasses.Size = new System.Drawing.Size(538, 186);
            this.listBoxClasses.TabIndex = 1;
            this.listBoxClasses.SelectedIndexChanged += new System.EventHandler(this.listBoxClasses_SelectedIndexChanged);
            this.listBoxClasses.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.listBoxClasses_Format);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Image = IconResources.Expand_large;
            this.buttonAdd.Location = new System.Drawing.Point(13, 7);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(112, 22);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Text = "Add classes";
            this.buttonAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // contextMenuStripGenerator
            // 
            this.contextMenuStripGenerator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddClass,
            this.toolStripMenuItemAddFromFile,
            this.toolStripMenuItemRemoveClass});
            this.contextMenuStripGenerator.Name = "contextMenuStripGenerator";
            this.contextMenuStripGenerator.Size = new System.Drawing.Size(174, 70);
            this.contextMenuStripGenerator.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripGenerator_Opening);
            // 
            // toolStripMenuItemAddClass
            // 
            this.toolStripMenuItemAddClass.Image = IconResources.add;
            this.toolStripMenuItemAddClass.Name = "toolStripMenuItemAddClass";
            this.toolStripMenuItemAddClass.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItemAddClass.Text = "To add code input";
            this.toolStripMenuItemAddClass.Click += new System.EventHandler(this.toolStripMenuItemAddClass_Click);
            // 
            // toolStripMenuItemAddFromFile
            // 
            this.toolStripMenuItemAddFromFile.Image = IconResources.add;
            this.toolStripMenuItemAddFromFile.Name = "toolStripMenuItemAddFromFile";
            this.toolStripMenuItemAddFromFile.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItemAddFromFile.Text = "User data plugin";
            this.toolStripMenuItemAddFromFile.Click += new System.EventHandler(this.toolStripMenuItemAddFromFile_Click);
            // 
            // toolStripMenuItemRemoveClass
            // 
            this.toolStripMenuItemRemoveClass.Image = IconResources.DeleteHS;
            this.toolStripMenuItemRemoveClass.Name = "toolStripMenuItemRemoveClass";
            this.toolStripMenuItemRemoveClass.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItemRemoveClass.Text = "To remove";
            this.toolStripMenuItemRemoveClass.Click += new System.EventHandler(this.toolStripMenuItemRemoveClass_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Location = new System.Drawing.Point(510, 276);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(85, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelWarning
            // 
            this.labelWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWarning.Location = new System.Drawing.Point(14, 49);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(559, 59);
            this.labelWarning.TabIndex = 4;
            this.labelWarning.Text = "Warning";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageGeneratorOptions);
            this.tabControl.Controls.Add(this.tabPageLicenseService);
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPageGeneratorClasses);
            this.tabControl.Controls.Add(this.tabPageKeyPairs);
            this.tabControl.ImageList = this.imageListIcons;
            this.tabControl.Location = new System.Drawing.Point(9, 10);
            this.tabControl.Margin = new System.Windows.Forms.Padding(2);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(586, 260);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageGeneratorOptions
            // 
            this.tabPageGeneratorOptions.Controls.Add(this.checkBoxAddCheckCode);
            this.tabPageGeneratorOptions.Controls.Add(this.labelLicenseGenerator);
            this.tabPageGeneratorOptions.Controls.Add(this.textBoxGeneratorName);
            this.tabPageGeneratorOptions.Controls.Add(this.labelWarning);
            this.tabPageGeneratorOptions.ImageIndex = 2;
            this.tabPageGeneratorOptions.Location = new System.Drawing.Point(4, 23);
            this.tabPageGeneratorOptions.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageGeneratorOptions.Name = "tabPageGeneratorOptions";
            this.tabPageGeneratorOptions.Padding = new System.Windows.Forms.Padding(2);
            this.tabPageGeneratorOptions.Size = new System.Drawing.Size(578, 233);
            this.tabPageGeneratorOptions.TabIndex = 0;
            this.tabPageGeneratorOptions.Text = "Generator Options";
            this.tabPageGeneratorOptions.UseVisualStyleBackColor = true;
            // 
            // checkBoxAddCheckCode
            // 
            this.checkBoxAddCheckCode.AutoSize = true;
            this.checkBoxAddCheckCode.Location = new System.Drawing.Point(16, 144);
            this.checkBoxAddCheckCode.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxAddCheckCode.Name = "checkBoxAddCheckCode";
            this.checkBoxAddCheckCode.Size = new System.Drawing.Size(173, 17);
            this.checkBoxAddCheckCode.TabIndex = 5;
            this.checkBoxAddCheckCode.Text = "Add check code to license key";
            this.checkBoxAddCheckCode.UseVisualStyleBackColor = true;
            this.checkBoxAddCheckCode.CheckedChanged += new System.EventHandler(this.checkBoxAddCheckCode_CheckedChanged);
            // 
            // tabPageLicenseService
            // 
            this.tabPageLicenseService.Controls.Add(this.labelLicenseServerURLLink);
            this.tabPageLicenseService.Controls.Add(this.textBoxSettingsFilePath);
            this.tabPageLicenseService.Controls.Add(this.labelLicenseServer);
            this.tabPageLicenseService.Controls.Add(this.btnUpdateService);
            this.tabPageLicenseService.Controls.Add(this.textBoxURL);
            this.tabPageLicenseService.Controls.Add(this.labelURL);
            this.tabPageLicenseService.ImageIndex = 3;
            this.tabPageLicenseService.Location = new System.Drawing.Point(4, 23);
            this.tabPageLicenseService.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageLicenseService.Name = "tabPageLicenseService";
            this.tabPageLicenseService.Padding = new System.Windows.Forms.Padding(2);
            this.tabPageLicenseService.Size = new System.Drawing.Size(578, 233);
            this.tabPageLicenseService.TabIndex = 3;
            this.tabPageLicenseService.Text = "License Service";
            this.tabPageLicenseService.UseVisualStyleBackColor = true;
            // 
            // labelLicenseServerURLLink
            // 
            this.labelLicenseServerURLLink.Location = new System.Drawing.Point(13, 105);
            this.labelLicenseServerURLLink.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelLicenseServerURLLink.Name = "labelLicenseServerURLLink";
            this.labelLicenseServerURLLink.Size = new System.Drawing.Size(500, 62);
            this.labelLicenseServerURLLink.TabIndex = 3;
            this.labelLicenseServerURLLink.Text = resources.GetString("labelLicenseServerURLLink.Text");
            // 
            // textBoxSettingsFilePath
            // 
            this.textBoxSettingsFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSettingsFilePath.Location = new System.Drawing.Point(12, 169);
            this.textBoxSettingsFilePath.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxSettingsFilePath.Name = "textBoxSettingsFilePath";
            this.textBoxSettingsFilePath.Size = new System.Drawing.Size(555, 20);
            this.textBoxSettingsFilePath.TabIndex = 4;
            this.textBoxSettingsFilePath.TextChanged += new System.EventHandler(this.textBoxSettingsFilePath_TextChanged);
            // 
            // labelLicenseServer
            // 
            this.labelLicenseServer.Location = new System.Drawing.Point(13, 24);
            this.labelLicenseServer.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelLicenseServer.Name = "labelLicenseServer";
            this.labelLicenseServer.Size = new System.Drawing.Size(502, 49);
            this.labelLicenseServer.TabIndex = 1;
            this.labelLicenseServer.Text = "LicenseServer";
            // 
            // btnUpdateService
            // 
            this.btnUpdateService.Location = new System.Drawing.Point(12, 193);
            this.btnUpdateService.Margin = new System.Windows.Forms.Padding(2);
            this.btnUpdateService.Name = "btnUpdateService";
            this.btnUpdateService.Size = new System.Drawing.Size(138, 23);
            this.btnUpdateService.TabIndex = 5;
            this.btnUpdateService.Text = " Test the Service";
            this.btnUpdateService.UseVisualStyleBackColor = true;
            this.btnUpdateService.TextChanged += new System.EventHandler(this.buttonTestService_Click);
            this.btnUpdateService.Click += new System.EventHandler(this.buttonTestService_Click);
            // 
            // textBoxURL
            // 
            this.textBoxURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxURL.Location = new System.Drawing.Point(12, 77);
            this.textBoxURL.Name = "textBoxURL";
            this.textBoxURL.Size = new System.Drawing.Size(555, 20);
            this.textBoxURL.TabIndex = 2;
            this.textBoxURL.TextChanged += new System.EventHandler(this.textBoxURL_TextChanged);
            // 
            // labelURL
            // 
            this.labelURL.AutoSize = true;
            this.labelURL.Location = new System.Drawing.Point(13, 11);
            this.labelURL.Name = "labelURL";
            this.labelURL.Size = new System.Drawing.Size(371, 13);
            this.labelURL.TabIndex = 0;
            this.labelURL.Text = "URL of the License Service and the Settings File of the License Service (if used)" +
                ":";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.label8);
            this.tabPage1.Controls.Add(this.labelRandomization);
            this.tabPage1.Controls.Add(this.checkBoxBoostRandomization);
            this.tabPage1.Controls.Add(this.numericUpDownNumberOfRandomBytes);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.ImageIndex = 4;
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(578, 233);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Text = "Data Randomization";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(19, 156);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(465, 41);
            this.label1.TabIndex = 0;
            this.label1.Text = "Encrypted Data:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(19, 11);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(343, 41);
            this.label8.TabIndex = 0;
            this.label8.Text = "This page controls how the license key is generated. The license key is an encryp" +
                "ted blob of license data. Use data randomization if data security is a concern. " +
                "";
            // 
            // labelRandomization
            // 
            this.labelRandomization.AutoSize = true;
            this.labelRandomization.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRandomization.Location = new System.Drawing.Point(19, 118);
            this.labelRandomization.Name = "labelRandomization";
            this.labelRandomization.Size = new System.Drawing.Size(52, 13);
            this.labelRandomization.TabIndex = 5;
            this.labelRandomization.Text = "*";
            // 
            // checkBoxBoostRandomization
            // 
            this.checkBoxBoostRandomization.AutoSize = true;
            this.checkBoxBoostRandomization.Location = new System.Drawing.Point(22, 90);
            this.checkBoxBoostRandomization.Name = "checkBoxBoostRandomization";
            this.checkBoxBoostRandomization.Size = new System.Drawing.Size(249, 17);
            this.checkBoxBoostRandomization.TabIndex = 4;
            this.checkBoxBoostRandomization.Text = "Enable license revocation during generation";
            this.checkBoxBoostRandomization.UseVisualStyleBackColor = true;
            this.checkBoxBoostRandomization.CheckedChanged += new System.EventHandler(this.checkBoxBoostRandomization_CheckedChanged);
            // 
            // numericUpDownNumberOfRandomBytes
            // 
            this.numericUpDownNumberOfRandomBytes.Location = new System.Drawing.Point(181, 61);
            this.numericUpDownNumberOfRandomBytes.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownNumberOfRandomBytes.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownNumberOfRandomBytes.Name = "numericUpDownNumberOfRandomBytes";
            this.numericUpDownNumberOfRandomBytes.Size = new System.Drawing.Size(62, 20);
            this.numericUpDownNumberOfRandomBytes.TabIndex = 2;
            this.numericUpDownNumberOfRandomBytes.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownNumberOfRandomBytes.ValueChanged += new System.EventHandler(this.numericUpDownNumberOfRandomBytes_ValueChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(249, 63);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(156, 19);
            this.label5.TabIndex = 3;
            this.label5.Text = "encrypted bytes.";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(19, 63);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(156, 19);
            this.label4.TabIndex = 1;
            this.label4.Text = "Encrypt by replacing the";
            // 
            // tabPageGeneratorClasses
            // 
            this.tabPageGeneratorClasses.Controls.Add(this.listBoxClasses);
            this.tabPageGeneratorClasses.Controls.Add(this.buttonAdd);
            this.tabPageGeneratorClasses.ImageIndex = 1;
            this.tabPageGeneratorClasses.Location = new System.Drawing.Point(4, 23);
            this.tabPageGeneratorClasses.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageGeneratorClasses.Name = "tabPageGeneratorClasses";
            this.tabPageGeneratorClasses.Padding = new System.Windows.Forms.Padding(2);
            this.tabPageGeneratorClasses.Size = new System.Drawing.Size(578, 233);
            this.tabPageGeneratorClasses.TabIndex = 1;
            this.tabPageGeneratorClasses.Text = "Generator Classes";
            this.tabPageGeneratorClasses.UseVisualStyleBackColor = true;
            // 
            // tabPageKeyPairs
            // 
            this.tabPageKeyPairs.Controls.Add(this.label10);
            this.tabPageKeyPairs.Controls.Add(this.label7);
            this.tabPageKeyPairs.Controls.Add(this.label6);
            this.tabPageKeyPairs.Controls.Add(this.buttonKeyPairs);
            this.tabPageKeyPairs.Controls.Add(this.listViewKeyPairs);
            this.tabPageKeyPairs.ImageIndex = 0;
            this.tabPageKeyPairs.Location = new System.Drawing.Point(4, 23);
            this.tabPageKeyPairs.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageKeyPairs.Name = "tabPageKeyPairs";
            this.tabPageKeyPairs.Size = new System.Drawing.Size(578, 233);
            this.tabPageKeyPairs.TabIndex = 2;
            this.tabPageKeyPairs.Text = "RSA Key Pairs";
            this.tabPageKeyPairs.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.Location = new System.Drawing.Point(9, 186);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(560, 47);
            this.label10.TabIndex = 4;
            this.label10.Text = "* Randomizes the encryption bytes to get unique license key.";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(77, 10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(491, 36);
            this.label7.TabIndex = 3;
            this.label7.Text = "Class 3.";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.Location = new System.Drawing.Point(15, 296);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(553, 50);
            this.label6.TabIndex = 2;
            this.label6.Text = "A cryptographically-secure way to access the Generator class from any .NET progra" +
                "mming language.";
            // 
            // buttonKeyPairs
            // 
            this.buttonKeyPairs.Image = IconResources.Expand_large;
            this.buttonKeyPairs.Location = new System.Drawing.Point(12, 21);
            this.buttonKeyPairs.Name = "buttonKeyPairs";
            this.buttonKeyPairs.Size = new System.Drawing.Size(59, 22);
            this.buttonKeyPairs.TabIndex = 0;
            this.buttonKeyPairs.Text = "Menu";
            this.buttonKeyPairs.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonKeyPairs.UseVisualStyleBackColor = true;
            this.buttonKeyPairs.Click += new System.EventHandler(this.buttonKeyPairs_Click);
            // 
            // listViewKeyPairs
            // 
            this.listViewKeyPairs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewKeyPairs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderStrength});
            this.listViewKeyPairs.FullRowSelect = true;
            this.listViewKeyPairs.HideSelection = false;
            this.listViewKeyPairs.Location = new System.Drawing.Point(12, 48);
            this.listViewKeyPairs.Margin = new System.Windows.Forms.Padding(2);
            this.listViewKeyPairs.MultiSelect = false;
            this.listViewKeyPairs.Name = "listViewKeyPairs";
            this.listViewKeyPairs.Size = new System.Drawing.Size(557, 136);
            this.listViewKeyPairs.SmallImageList = this.imageListIcons;
            this.listViewKeyPairs.TabIndex = 1;
            this.listViewKeyPairs.UseCompatibleStateImageBehavior = false;
            this.listViewKeyPairs.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 500;
            // 
            // columnHeaderStrength
            // 
            this.columnHeaderStrength.Text = "Strength";
            this.columnHeaderStrength.Width = 338;
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            this.imageListIcons.TransparentColor = System.Drawing.Color.White;
            this.imageListIcons.Images.SetKeyName(0, "Key.gif");
            this.imageListIcons.Images.SetKeyName(1, "PageWarningHS.gif");
            this.imageListIcons.Images.SetKeyName(2, "SettingsHS.gif");
            this.imageListIcons.Images.SetKeyName(3, "WebHS.gif");
            this.imageListIcons.Images.SetKeyName(4, "KnownColorHS.gif");
            // 
            // contextMenuStripPairs
            // 
            this.contextMenuStripPairs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemGenerate,
            this.toolStripSeparator1,
            this.toolStripMenuItemRemove,
            this.toolStripMenuItemSetName,
            this.toolStripSeparator2,
            this.toolStripMenuItemEnable});
            this.contextMenuStripPairs.Name = "contextMenuStripPairs";
            this.contextMenuStripPairs.Size = new System.Drawing.Size(190, 104);
            this.contextMenuStripPairs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripPairs_Opening);
            // 
            // toolStripMenuItemGenerate
            // 
            this.toolStripMenuItemGenerate.Image = IconResources.add;
            this.toolStripMenuItemGenerate.Name = "toolStripMenuItemGenerate";
            this.toolStripMenuItemGenerate.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItemGenerate.Text = "Use this key";
            this.toolStripMenuItemGenerate.Click += new System.EventHandler(this.toolStripMenuItemAddKeyPair_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // toolStripMenuItemRemove
            // 
            this.toolStripMenuItemRemove.Image = IconResources.DeleteHS;
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            this.toolStripMenuItemRemove.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItemRemove.Text = "Remove Key";
            this.toolStripMenuItemRemove.Click += new System.EventHandler(this.toolStripMenuItemRemove_Click);
            // 
            // toolStripMenuItemSetName
            // 
            this.toolStripMenuItemSetName.Image = IconResources.RenameFolderHS;
            this.toolStripMenuItemSetName.Name = "toolStripMenuItemSetName";
            this.toolStripMenuItemSetName.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItemSetName.Text = "Set Name...";
            this.toolStripMenuItemSetName.Click += new System.EventHandler(this.buttonSetName_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(186, 6);
            // 
            // toolStripMenuItemEnable
            // 
            this.toolStripMenuItemEnable.Image = IconResources.key;
            this.toolStripMenuItemEnable.Name = "toolStripMenuItemEnable";
            this.toolStripMenuItemEnable.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItemEnable.Text = "Set as Active Key";
            this.toolStripMenuItemEnable.Click += new System.EventHandler(this.toolStripMenuItemEnable_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(602, 311);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonOK);
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License Generator";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenuStripGenerator.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageGeneratorOptions.ResumeLayout(false);
            this.tabPageGeneratorOptions.PerformLayout();
            this.tabPageLicenseService.ResumeLayout(false);
            this.tabPageLicenseService.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfRandomBytes)).EndInit();
            this.tabPageGeneratorClasses.ResumeLayout(false);
            this.tabPageKeyPairs.ResumeLayout(false);
            this.contextMenuStripPairs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
