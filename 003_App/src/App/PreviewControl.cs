/*
 * Shows the activation request code from a PreviewSettings object as Base64 text in a single label
 * when the control loads.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;

namespace App
{
	internal class PreviewControl:System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		internal PreviewSettings Settings;

		public PreviewControl()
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
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 8);
			this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(434, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// PreviewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.Name = "ControlActivation";
			this.Size = new System.Drawing.Size(463, 89);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			string code = string.Empty;

			byte[] activationCode = Settings.GetActivationRequestCode();
			// A null or empty code returns here and leaves the label at its designer text.
			// Settings must be assigned before Load, since it is used above.
			if (Helpers.IsNullOrEmpty(activationCode)) return;

			// Base64 turns every 3 bytes into 4 characters, so a 12-byte code shows as 16
			// characters.
			code = Convert.ToBase64String(activationCode);
			label1.Text = "Activation Request Code:\r\n" + code;
		}
	}
}
