/*
 * Modal Yes/No consent dialog. On Load it formats the message and title with productName, then
 * tries to load Smile and Frown images from embedded resources, trying .bmp first and falling back
 * to .png. ShowDialogInt reports whether Yes was chosen.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace LogicNP.CryptoLicensing
{
	public class UsageReportingConsentForm : System.Windows.Forms.Form
	{
    	private System.ComponentModel.IContainer components;
		private Label lbMessage;
		private Button btnOK;
		private Button btnCancel;

		internal string productName = "Selecteer uw product";

		public UsageReportingConsentForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.lbMessage = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
			this.lbMessage.Location = new System.Drawing.Point(12, 9);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(624, 158);
			this.lbMessage.TabIndex = 0;
			this.lbMessage.Text = "Do you want to participate in a voluntary anonymous usage reporting ...";
			this.lbMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.Location = new System.Drawing.Point(133, 181);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(378, 43);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Yes, I want to send the data.";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(133, 230);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(378, 43);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "No, I do not want to send the data.";
			// 
			// UsageReportingConsentForm
			// 
			this.AcceptButton = this.btnOK;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(648, 285);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lbMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UsageReportingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Your Help Please - (mstrProductName)";
			this.Load += new System.EventHandler(this.UsageReportingDialog_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Any failure, including a missing resource, is swallowed, so callers get null and must
		/// check for it.
		/// </summary>
		static internal Bitmap LoadBitmapResource(string resource)
		{
			try
			{
				using (Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                {
					return new Bitmap(strm);
				}
			}
			catch
			{
			}
			return null;
		}

		private void UsageReportingDialog_Load(object sender, EventArgs e)
		{
			string strMessage = "A new version of {0} is now available and we're again having to make a choice what goes in and what should wait for a later version.\n\nAs CryptoLicensing is our only source of feedback & feature requests, we kindly ask you to simply click 'Yes' to serve that purpose.";
			// Replaces the text set in InitializeComponent, so ProductName must be assigned before
			// the form loads.
			lbMessage.Text = string.Format(strMessage, productName);
			string strFormText = "Your Feedback and Suggestions are Valuable! - ({0})";
			this.Text = string.Format(strFormText, productName);
			try
			{
				// typeof(Button).Namespace is "System.Windows.Forms", so the name looked up is
				// "System.Windows.Forms.Smile.bmp" in the executing assembly.
				btnOK.Image = LoadBitmapResource(typeof(Button).Namespace + ".Smile.bmp");
				if (btnOK.Image == null)
					btnOK.Image = LoadBitmapResource(typeof(Button).Namespace + ".Smile.png");
				btnCancel.Image = LoadBitmapResource(typeof(Button).Namespace + ".Frown.bmp");
				if (btnCancel.Image == null) btnCancel.Image = LoadBitmapResource(typeof(Button).Namespace + ".Frown.png");
			}
			catch
			{
			}
		}

		public bool ShowDialogInt(IWin32Window owner)
		{
			ShowDialog();
			// Enter maps to OK through AcceptButton and Escape maps to Cancel through
			// CancelButton. Closing the window any other way also yields false.
			return DialogResult == DialogResult.OK;
		}

		public string ProductName
		{
			get { return productName; }
			set { productName = value; }
		}
	}
}
