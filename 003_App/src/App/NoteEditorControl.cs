/*
 * A Windows Forms user control that shows a title label docked above a multiline text box filling
 * the rest, and copies each edit of the text box into the Text of the assigned NoteState.
 */
namespace App
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Xml.Serialization;
    internal class NoteEditorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Must be assigned before the first text change, because Editor_TextChanged writes to it
        /// directly.
        /// </summary>
        internal NoteState Note;
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.TextBox Editor;
        private System.Windows.Forms.Label titleLabel;

        internal NoteEditorControl() => InitializeComponent();

        private void Editor_TextChanged(object sender, System.EventArgs e) => Note.Text = Editor.Text;

        private void NoteEditorControl_Load(object sender, System.EventArgs e)
        {
            // The tooltip is attached only when the shared HelpTips of LicenseGeneratorForm
            // exists.
            if (LicenseGeneratorForm.HelpTips != null)
                LicenseGeneratorForm.HelpTips.SetToolTip(Editor, StringLookup.GetString(80446));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Editor = new System.Windows.Forms.TextBox();
            titleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            Editor.Location = new System.Drawing.Point(0, 19);
            Editor.Multiline = true;
            Editor.Name = StringLookup.GetString(80754);
            Editor.Size = new System.Drawing.Size(498, 224);
            Editor.TabIndex = 0;
            Editor.TextChanged += new System.EventHandler(Editor_TextChanged);
            titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
            titleLabel.Location = new System.Drawing.Point(0, 0);
            titleLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            titleLabel.Name = StringLookup.GetString(54697);
            titleLabel.Size = new System.Drawing.Size(498, 19);
            titleLabel.TabIndex = 1;
            titleLabel.Text = StringLookup.GetString(80777);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(Editor);
            this.Controls.Add(titleLabel);
            this.Name = StringLookup.GetString(80878);
            this.Size = new System.Drawing.Size(498, 243);
            this.Load += new System.EventHandler(NoteEditorControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
