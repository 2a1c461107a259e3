/*
 * Lets the user pick generator plugin types from an assembly. The Load handler creates an instance
 * of every type in the assembly and lists the types whose instances are generator plugins. The
 * FormClosing handler then copies the checked types into selectedPluginTypes, which the caller
 * reads after the dialog closes. The assembly must come through the one-argument constructor,
 * because Load reads it.
 */
namespace LogicNP.CryptoLicensing {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    
    
    // Lists the generator plugin types found in an assembly and lets the user pick the ones to use.
    public class SelectPluginsForm : Form {
        
        // The assembly whose plugin types are listed.
        private Assembly pluginAssembly;
        
        private IContainer components;
        
        private CheckedListBox pluginsListBox;
        
        private Button okButton;
        
        private Label label1;
        
        // The plugin types checked by the user.
        internal List<Type> selectedPluginTypes = new List<Type>();
        
        public SelectPluginsForm() {
            this.InitializeComponent();
        }
        
        // Lists the plugin types of the given assembly.
        public SelectPluginsForm(Assembly assembly) {
            // Set before InitializeComponent so it is ready when Load fires; with the
            // parameterless constructor it stays null, and Load shows the resulting exception in a
            // message box.
            this.pluginAssembly = assembly;
            this.InitializeComponent();
        }
        
        // Fills the list with the plugin types of the assembly.
        private void SelectPluginsForm_Load(object sender, EventArgs e) {
            try {
                this.Icon = Resources._lock;
                // Makes the designed size the smallest the user can shrink the dialog to.
                this.MinimumSize = this.Size;
                foreach (Type type in this.pluginAssembly.GetTypes()) {
                    // Each type is created only to test it; a type that cannot be created this way
                    // throws, which ends the loop and shows the error, keeping any types already
                    // listed.
                    object instance = Activator.CreateInstance(type);
                    if ((instance is CryptoLicenseGeneratorPlugin)) {
                        // Adds the Type itself, so the list shows its full name and FormClosing
                        // can cast checked items back to Type.
                        this.pluginsListBox.Items.Add(type);
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show(Strings.Get(63529) + ex.Message, Strings.Get(370), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        
        // Collects the checked plugin types when the form closes.
        private void SelectPluginsForm_FormClosing(object sender, FormClosingEventArgs e) {
            try {
                // Runs however the dialog is closed, not only through OK.
                foreach (Type type in this.pluginsListBox.CheckedItems) {
                    this.selectedPluginTypes.Add(type);
                }
            }
            catch (Exception ) {
            }
        }
        
        protected override void Dispose(bool disposing) {
            if ((disposing 
                        && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this.pluginsListBox = new CheckedListBox();
            this.okButton = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // pluginsListBox
            // 
            this.pluginsListBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.pluginsListBox.CheckOnClick = true;
            this.pluginsListBox.FormattingEnabled = true;
            this.pluginsListBox.Location = new System.Drawing.Point(8, 24);
            this.pluginsListBox.Margin = new Padding(2);
            this.pluginsListBox.Name = Strings.Get(63614);
            this.pluginsListBox.Size = new System.Drawing.Size(283, 169);
            this.pluginsListBox.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(216, 200);
            this.okButton.Margin = new Padding(2);
            this.okButton.Name = Strings.Get(59723);
            this.okButton.Size = new System.Drawing.Size(74, 29);
            this.okButton.TabIndex = 1;
            this.okButton.Text = Strings.Get(63631);
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 7);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = Strings.Get(37130);
            this.label1.Size = new System.Drawing.Size(196, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = Strings.Get(63636);
            // 
            // SelectPluginsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(299, 242);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.pluginsListBox);
            this.Margin = new Padding(2);
            this.Name = Strings.Get(63717);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Strings.Get(63752);
            this.Load += new EventHandler(this.SelectPluginsForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.SelectPluginsForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
