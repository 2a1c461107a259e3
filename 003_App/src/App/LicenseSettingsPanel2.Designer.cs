using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LogicNP.CryptoLicensing;

namespace App
{
    internal class LicenseSettingsPanel2 : System.Windows.Forms.UserControl
    {
        internal LogicNP.CryptoLicensing.PropertiesPlugin Plugin;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip cmOperations;
        private System.Windows.Forms.ToolStripMenuItem menuProperty;
        private System.Windows.Forms.ToolStripMenuItem menuAddString;
        private System.Windows.Forms.ToolStripMenuItem menuAddMultilineString;
        private System.Windows.Forms.ToolStripMenuItem menuAddInteger;
        private System.Windows.Forms.ToolStripMenuItem menuAddDouble;
        private System.Windows.Forms.ToolStripMenuItem menuAddBoolean;
        private System.Windows.Forms.ToolStripMenuItem menuAddDateTime;
        private System.Windows.Forms.ToolStripMenuItem menuDeleteProperty;
        private System.Windows.Forms.ToolStripMenuItem menuRenameCategory;
        private System.Windows.Forms.ToolStripMenuItem menuEditComment;
        private System.Windows.Forms.ToolStripMenuItem menuPrivate;
        private System.Windows.Forms.ToolStripMenuItem menuSecret;
        private System.Windows.Forms.ToolStripMenuItem menuUserData;
        internal System.Windows.Forms.PropertyGrid Grid = new System.Windows.Forms.PropertyGrid();
        private System.Windows.Forms.Button btnSaved;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.CheckBox chkHonorSettingsChangedNotifications;
        internal System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.Label label2;
        PropertyBag propertyBag = new PropertyBag();

        internal LicenseSettingsPanel2()
        {
            this.InitializeComponent();
        }

        private void CommonLicensePropertiesPlugin_SizeChanged(object sender, EventArgs e)
        {
            adjustPropertyGridLayout();
        }

        private void adjustPropertyGridLayout()
        {
            Grid.Location = new System.Drawing.Point(0, panel1.Bottom);
            Grid.Size = new System.Drawing.Size(this.Width, this.Height - panel1.Height);
        }

        void CommonLicensePropertiesPlugin_Load(object sender, System.EventArgs e)
        {
            if (LicenseGeneratorForm.HelpTips != null)
            {
                LicenseGeneratorForm.HelpTips.SetToolTip(btnSaved, "Drafts");
                LicenseGeneratorForm.HelpTips.SetToolTip(InfoLabel, "User data included in license");
                LicenseGeneratorForm.HelpTips.SetToolTip(label2, "User data included in license");
            }

            Plugin.Generator.HonorSettingsChangedNotifications = false;

            try
            {
                panel1.Dock = System.Windows.Forms.DockStyle.Top;
                Grid.ToolbarVisible = false;
                Grid.HelpVisible = false;
                Grid.PropertySort = PropertySort.Categorized;
                this.Controls.Add(Grid);
                adjustPropertyGridLayout();
                propertyBag.GetValue += new ChangedEventHandler(this.propertyBag_GetValue);
                propertyBag.SetValue += new ChangedEventHandler(this.propertyBag_SetValue);

                foreach (Property property in Plugin.CustomProperties)
                {
                    switch (property.Type)
                    {
                        case LogicNP.CryptoLicensing.PropertyType.String:
                        case LogicNP.CryptoLicensing.PropertyType.Int:
                        case LogicNP.CryptoLicensing.PropertyType.Double:
                            SimplePropertyDescriptor descriptor = new SimplePropertyDescriptor(property);
                            descriptor.Category = property.Category;
                            descriptor.SetComment(property.Comment);
                            descriptor.Property = property;
                            propertyBag.Properties.Add(descriptor);
                            break;

                        default:
                            EditorPropertyDescriptor descriptor2 = new EditorPropertyDescriptor(property.Name, property.GetDescription());
                            descriptor2.Category = property.Category;
                            descriptor2.Property = property;

                            if (property.Type == LogicNP.CryptoLicensing.PropertyType.MultiLineString)
                                descriptor2.EditorType = typeof(System.ComponentModel.Design.MultilineStringEditor);

                            if (property.Type == LogicNP.CryptoLicensing.PropertyType.Date)
                                descriptor2.editor = typeof(DateEditor);

                            propertyBag.Properties.Add(descriptor2);
                            break;
                    }
                }

                Grid.SelectedObject = propertyBag;
                txtCompany.Text = Plugin.CompanyName;
                chkHonorSettingsChangedNotifications.Checked = Plugin.HonorSettingsChangedNotifications;
                RefreshInfo();
            }
            catch
            {
            }

            Plugin.Generator.HonorSettingsChangedNotifications = true;
        }

        private void propertyBag_SetValue(object sender, PropertyValueChangedArgs e)
        {
            try
            {
                LogicNP.CryptoLicensing.Property property = e.Descriptor.Property as LogicNP.CryptoLicensing.Property;
                property.Value = e.Value;
                string dateTimeString = property.Value as string;
                if (dateTimeString != null)
                {
                    if (property.Name.ToLower().Contains("date"))
                        if (dateTimeString.StartsWith("12:00"))
                            property.Value = dateTimeString.Substring(7);
                }

                RefreshInfo();
            }
            catch
            {
            }
        }

        private void propertyBag_GetValue(object sender, PropertyValueChangedArgs e)
        {
            try
            {
                LogicNP.CryptoLicensing.Property property = e.Descriptor.Property as LogicNP.CryptoLicensing.Property;
                e.Value = property.Value;
            }
            catch
            {
            }
        }

        private void menuRenameCategory_Click(object sender, System.EventArgs e)
        {
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                LogicNP.CryptoLicensing.Property property = descriptor.descriptor.Property as LogicNP.CryptoLicensing.Property;
                string name = Dialogs.GetUserInput("Type a name for the property:", property.Name);
                if (name == null || name.Length == 0)
                    return;

                property.Name = name;
                descriptor.descriptor.PropertyName = name;
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void menuDeleteProperty_Click(object sender, System.EventArgs e)
        {
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor1 = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                Plugin.CustomProperties.Remove(descriptor1.descriptor.Property);
                propertyBag.Properties.Remove(descriptor1.descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void addStringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New String Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.String, String.Empty);
                Plugin.CustomProperties.Add(property);
                SimplePropertyDescriptor descriptor = new SimplePropertyDescriptor(property);
                descriptor.Property = property;
                descriptor.Category = property.Category;
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void addIntegerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New Integer Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.Int, 0);
                Plugin.CustomProperties.Add(property);
                SimplePropertyDescriptor descriptor = new SimplePropertyDescriptor(property);
                descriptor.Property = property;
                descriptor.Category = property.Category;
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void addDoubleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New Double Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.Double, 0);
                Plugin.CustomProperties.Add(property);
                SimplePropertyDescriptor descriptor = new SimplePropertyDescriptor(property);
                descriptor.Property = property;
                descriptor.Category = property.Category;
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void addBooleanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New Boolean Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.Bool, false);
                Plugin.CustomProperties.Add(property);
                EditorPropertyDescriptor descriptor = new EditorPropertyDescriptor(property.Name, property.GetDescription());
                descriptor.Property = property;
                descriptor.Category = property.Category;
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void addDateTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New DateTime Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.Date, DateTime.Now);
                Plugin.CustomProperties.Add(property);
                EditorPropertyDescriptor descriptor = new EditorPropertyDescriptor(property.Name, property.GetDescription());
                descriptor.Property = property;
                descriptor.Category = property.Category;
                descriptor.editor = typeof(DateEditor);
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }
    
        private void addMultilineStringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string name = Dialogs.GetUserInput("Type a name for the property:", "New String Property");
                if (name == null || name.Length == 0)
                    return;

                LogicNP.CryptoLicensing.Property property = new LogicNP.CryptoLicensing.Property(name, LogicNP.CryptoLicensing.PropertyType.MultiLineString, "");
                Plugin.CustomProperties.Add(property);
                SimplePropertyDescriptor descriptor = new SimplePropertyDescriptor(property);
                descriptor.Property = property;
                descriptor.Category = property.Category;
                descriptor.EditorType = typeof(System.ComponentModel.Design.MultilineStringEditor);
                propertyBag.Properties.Add(descriptor);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch
            {
            }
        }

        private void btnSaved_Click(object sender, EventArgs e)
        {
            cmOperations.Show(btnSaved, 0, btnSaved.Height);
        }

        private void cmOperations_Opening(object sender, CancelEventArgs e)
        {
            bool hasSelection = false;
            bool isSimple = false;
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                hasSelection = descriptor != null;
                isSimple = descriptor.descriptor is SimplePropertyDescriptor;
                EditorPropertyDescriptor coreDescriptor = descriptor.descriptor;
                LogicNP.CryptoLicensing.Property property = coreDescriptor.Key as LogicNP.CryptoLicensing.Property;
                menuPrivate.Checked = property.IsPrivate ? hasSelection : false;
                menuSecret.Checked = property.Cryptographic ? hasSelection : false;
            }
            catch { }

            menuDeleteProperty.Enabled = hasSelection;
            menuRenameCategory.Enabled = hasSelection;
            menuPrivate.Enabled = hasSelection;
            menuSecret.Enabled = hasSelection;
            menuEditComment.Enabled = isSimple;
        }

        private void txtCompany_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtCompany.Text.Length == 0)
                {
                    MessageBox.Show(StringLookup.GetString(103746), StringLookup.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtCompany.Text = Plugin.CompanyName;
                }
                else
                {
                    Plugin.CompanyName = txtCompany.Text;
                    RefreshInfo();
                    Plugin.Generator.NotifySettingsChanged();
                }
            }
            catch
            {
            }
        }

        private void chkHonorSettingsChangedNotifications_CheckedChanged(object sender, EventArgs e)
        {
            Plugin.HonorSettingsChangedNotifications = chkHonorSettingsChangedNotifications.Checked;
            Plugin.Generator.NotifySettingsChanged();
            RefreshInfo();
        }

        internal void RefreshInfo()
        {
            string userData = Plugin.GetUserData();
            if (string.IsNullOrEmpty(userData))
                userData = StringLookup.GetString(103837);
            InfoLabel.Text = userData;
        }

        private void menuEditComment_Click(object sender, EventArgs e)
        {
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                SimplePropertyDescriptor simpleDescriptor = descriptor.descriptor as SimplePropertyDescriptor;
                LogicNP.CryptoLicensing.Property property = simpleDescriptor.Key as LogicNP.CryptoLicensing.Property;
                string comment = Dialogs.GetUserInput(StringLookup.GetString(103920), property.Comment, true);
                if (comment == null)
                    return;

                property.Comment = comment;
                simpleDescriptor.SetComment(comment);
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch { }
        }

        private void menuPrivate_Click(object sender, EventArgs e)
        {
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                EditorPropertyDescriptor coreDescriptor = descriptor.descriptor;
                LogicNP.CryptoLicensing.Property property = coreDescriptor.Key as LogicNP.CryptoLicensing.Property;
                property.IsPrivate = !property.IsPrivate;
                coreDescriptor.Category = property.Category;
                Grid.Refresh();
                RefreshInfo();
                Plugin.Generator.NotifySettingsChanged();
            }
            catch { }
        }

        private void menuSecret_Click(object sender, EventArgs e)
        {
            try
            {
                PropertyBag.BagPropertyDescriptor descriptor = Grid.SelectedGridItem.PropertyDescriptor as PropertyBag.BagPropertyDescriptor;
                EditorPropertyDescriptor coreDescriptor = descriptor.descriptor;
                LogicNP.CryptoLicensing.Property property = coreDescriptor.Key as LogicNP.CryptoLicensing.Property;
                property.Cryptographic = !property.Cryptographic;
                Plugin.Generator.NotifySettingsChanged();
            }
            catch { }
        }

        private void menuUserData_Click(object sender, EventArgs e)
        {
            try
            {
                string userData = Dialogs.GetUserInput("Type a name for the string user data property:", Plugin.GetUserData());
                if (userData == null || userData.Length == 0)
                    return;

                Plugin.SetUserData(userData);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmOperations = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddString = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddMultilineString = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddInteger = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddDouble = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddDateTime = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDeleteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRenameCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditComment = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrivate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSecret = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkHonorSettingsChangedNotifications = new System.Windows.Forms.CheckBox();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSaved = new System.Windows.Forms.Button();
            this.menuUserData = new System.Windows.Forms.ToolStripMenuItem();
            this.cmOperations.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.cmOperations.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuProperty,
            this.menuDeleteProperty,
            this.menuRenameCategory,
            this.menuEditComment,
            this.menuPrivate,
            this.menuSecret,
            this.menuUserData});
            this.cmOperations.Name = "cmOperations";
            this.cmOperations.Size = new System.Drawing.Size(226, 180);
            this.cmOperations.Opening += new CancelEventHandler(cmOperations_Opening);
            this.menuProperty.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddString,
            this.menuAddMultilineString,
            this.menuAddInteger,
            this.menuAddDouble,
            this.menuAddBoolean,
            this.menuAddDateTime});
            this.menuProperty.Image = IconResources.add;
            this.menuProperty.Name = "menuProperty";
            this.menuProperty.Size = new System.Drawing.Size(225, 22);
            this.menuProperty.Text = "Add Property";
            this.menuAddString.Name = "menuAddString";
            this.menuAddString.Size = new System.Drawing.Size(172, 22);
            this.menuAddString.Text = "String";
            this.menuAddString.Click += new System.EventHandler(this.addStringToolStripMenuItem_Click);
            this.menuAddMultilineString.Name = "menuAddMultilineString";
            this.menuAddMultilineString.Size = new System.Drawing.Size(172, 22);
            this.menuAddMultilineString.Text = "Multi-Line String";
            this.menuAddMultilineString.Click += new System.EventHandler(this.addMultilineStringToolStripMenuItem_Click);
            this.menuAddInteger.Name = "menuAddInteger";
            this.menuAddInteger.Size = new System.Drawing.Size(172, 22);
            this.menuAddInteger.Text = "Integer";
            this.menuAddInteger.Click += new System.EventHandler(this.addIntegerToolStripMenuItem_Click);
            this.menuAddDouble.Name = "menuAddDouble";
            this.menuAddDouble.Size = new System.Drawing.Size(172, 22);
            this.menuAddDouble.Text = "Double";
            this.menuAddDouble.Click += new System.EventHandler(this.addDoubleToolStripMenuItem_Click);
            this.menuAddBoolean.Name = "menuAddBoolean";
            this.menuAddBoolean.Size = new System.Drawing.Size(172, 22);
            this.menuAddBoolean.Text = "Boolean";
            this.menuAddBoolean.Click += new System.EventHandler(this.addBooleanToolStripMenuItem_Click);
            this.menuAddDateTime.Name = "menuAddDateTime";
            this.menuAddDateTime.Size = new System.Drawing.Size(172, 22);
            this.menuAddDateTime.Text = "DateTime";
            this.menuAddDateTime.Click += new System.EventHandler(this.addDateTimeToolStripMenuItem_Click);
            this.menuDeleteProperty.Image = IconResources.DeleteHS;
            this.menuDeleteProperty.Name = "menuDeleteProperty";
            this.menuDeleteProperty.Size = new System.Drawing.Size(225, 22);
            this.menuDeleteProperty.Text = "Delete Selected Property";
            this.menuDeleteProperty.Click += new System.EventHandler(this.menuDeleteProperty_Click);
            this.menuRenameCategory.Image = IconResources.RenameFolderHS;
            this.menuRenameCategory.Name = "menuRenameCategory";
            this.menuRenameCategory.Size = new System.Drawing.Size(225, 22);
            this.menuRenameCategory.Text = "Rename Category";
            this.menuRenameCategory.Click += new System.EventHandler(this.menuRenameCategory_Click);
            this.menuEditComment.Name = StringLookup.GetString(104571);
            this.menuEditComment.Size = new System.Drawing.Size(225, 22);
            this.menuEditComment.Text = StringLookup.GetString(104646);
            this.menuEditComment.Click += new System.EventHandler(this.menuEditComment_Click);
            this.menuPrivate.Name = "menuPrivate";
            this.menuPrivate.Size = new System.Drawing.Size(225, 22);
            this.menuPrivate.Text = "Member is Private When Compiled";
            this.menuPrivate.Click += new System.EventHandler(this.menuPrivate_Click);
            this.menuSecret.Name = "menuSecret";
            this.menuSecret.Size = new System.Drawing.Size(225, 22);
            this.menuSecret.Text = "Encrypt and Hide from Final Users";
            this.menuSecret.Click += new System.EventHandler(this.menuSecret_Click);
            this.panel1.Controls.Add(this.chkHonorSettingsChangedNotifications);
            this.panel1.Controls.Add(this.InfoLabel);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtCompany);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnSaved);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 98);
            this.panel1.TabIndex = 1;
            this.chkHonorSettingsChangedNotifications.AutoSize = true;
            this.chkHonorSettingsChangedNotifications.Location = new System.Drawing.Point(13, 4);
            this.chkHonorSettingsChangedNotifications.Name = "chkHonorSettingsChangedNotifications";
            this.chkHonorSettingsChangedNotifications.Size = new System.Drawing.Size(122, 17);
            this.chkHonorSettingsChangedNotifications.TabIndex = 7;
            this.chkHonorSettingsChangedNotifications.Text = "Honor Other Plugins";
            this.chkHonorSettingsChangedNotifications.UseVisualStyleBackColor = true;
            this.chkHonorSettingsChangedNotifications.CheckedChanged += new System.EventHandler(this.chkHonorSettingsChangedNotifications_CheckedChanged);
            this.InfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.InfoLabel.Location = new System.Drawing.Point(10, 37);
            this.InfoLabel.Name = "lblUserData";
            this.InfoLabel.Size = new System.Drawing.Size(425, 29);
            this.InfoLabel.TabIndex = 6;
            this.InfoLabel.Text = "(No user data)";
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(10, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "User Data";
            this.txtCompany.Location = new System.Drawing.Point(248, 2);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(47, 20);
            this.txtCompany.TabIndex = 4;
            this.txtCompany.TextChanged += new System.EventHandler(this.txtCompany_TextChanged);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(164, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Company Name:";
            this.btnSaved.Image = IconResources.Expand_large;
            this.btnSaved.Location = new System.Drawing.Point(13, 69);
            this.btnSaved.Name = "btnSaved";
            this.btnSaved.Size = new System.Drawing.Size(97, 21);
            this.btnSaved.TabIndex = 2;
            this.btnSaved.Text = "Drafts";
            this.btnSaved.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnSaved.UseVisualStyleBackColor = true;
            this.btnSaved.Click += new System.EventHandler(this.btnSaved_Click);
            this.menuUserData.Name = "menuUserData";
            this.menuUserData.Size = new System.Drawing.Size(225, 22);
            this.menuUserData.Text = "Set User Data";
            this.menuUserData.Click += new System.EventHandler(this.menuUserData_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "$this";
            this.Size = new System.Drawing.Size(440, 244);
            Load += new EventHandler(CommonLicensePropertiesPlugin_Load);
            this.SizeChanged += new EventHandler(CommonLicensePropertiesPlugin_SizeChanged);
            this.cmOperations.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
