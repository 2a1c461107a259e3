/*
 * Shows a fixed-size modal dialog that asks the user to accept usage reporting, with a yes button
 * mapped to OK and a no button mapped to Cancel. When the form loads, it puts productName into the
 * message text at {0}. It then loads button images from embedded resources, trying an .ico
 * resource first and a .png resource second. ShowDialogInt shows the dialog and reports whether
 * the user accepted. ProductName has to be set before the dialog is shown, because the Load
 * handler reads it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

namespace LogicNP.CryptoLicensing
{

/// <summary>
/// Summary description for UsageReportingConsentForm
/// </summary>
public class UsageReportingConsentForm : System.Windows.Forms.Form
{
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Label text;
	private System.Windows.Forms.Button yesButton;
	private System.Windows.Forms.Button noButton;

	/// <summary>
	/// Used in the message when ProductName is not set before the form loads.
	/// </summary>
	internal string productName = "Application";

	public UsageReportingConsentForm()
	{
		this.InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing ) {
			if( this.components != null ){
				this.components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		this.text = new System.Windows.Forms.Label();
		this.yesButton = new System.Windows.Forms.Button();
		this.noButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// text
		// 
		this.text.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.text.Location = new System.Drawing.Point(12, 9);
		this.text.Name = "text";
		this.text.Size = new System.Drawing.Size(624, 158);
		this.text.TabIndex = 0;
		this.text.Text = "$YourApp is not a free application and many features are restricted because Dancing" +
			" Bunnies Software has not received any compensation for its work. However, you a" +
			"re welcome to try out all features of $YourApp free of charge!";
		this.text.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// yesButton
		// 
		this.yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.yesButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.yesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.yesButton.Location = new System.Drawing.Point(133, 181);
		this.yesButton.Name = "yesButton";
		this.yesButton.Size = new System.Drawing.Size(378, 43);
		this.yesButton.TabIndex = 1;
		this.yesButton.Text = "Let me try out $YourApp. If I choose to purchase $YourApp, it would be great if Da" +
			"ncing Bunnies knew what features are most popular.";
		// 
		// noButton
		// 
		this.noButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.noButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.noButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.noButton.Location = new System.Drawing.Point(133, 230);
		this.noButton.Name = "noButton";
		this.noButton.Size = new System.Drawing.Size(378, 43);
		this.noButton.TabIndex = 2;
		this.noButton.Text = "No thanks, I\'m not interested in $YourApp at this point.";
		// 
		// UsageReportingConsentForm
		// 
		this.AcceptButton = this.yesButton;
		this.BackColor = System.Drawing.Color.White;
		this.CancelButton = this.noButton;
		this.ClientSize = new System.Drawing.Size(648, 285);
		this.Controls.Add(this.noButton);
		this.Controls.Add(this.yesButton);
		this.Controls.Add(this.text);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "UsageReportingConsentForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "$YourApp - Evaluation";
		this.Load += new System.EventHandler(this.ConsentDialog_Load);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Returns null instead of throwing when the resource is missing or is not a valid image, so a
	/// caller can fall back to another format.
	/// </summary>
	internal static Bitmap LoadBitmap(string name)
	{
		try
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			using ( Stream stream = asm.GetManifestResourceStream(name) )
			{
				Bitmap bitmap = new Bitmap(stream);
				return bitmap;
			}
		}
		catch
		{
		}

		return null;
	}

	private void ConsentDialog_Load(object sender, System.EventArgs e)
	{
		// Note to translators: do not translate '$YourApp'
		string str = "$YourApp is not a free application and many features are restricted because {0} has not received any compensation for its work. However, you are welcome to try out all features of $YourApp free of charge!";
		// Overwrites the text set in InitializeComponent, replacing {0} with productName.
		this.text.Text = String.Format(str, this.productName);

		// Note to translators: do not translate '$YourApp'
		string title = "$YourApp - Product Evaluation";
		this.Text = String.Format(title, this.productName);

		try
		{
			this.yesButton.Image = LoadBitmap("LogicNP.CryptoLicensing.UsageReportingConsentForm_Yes.ico");
			// A null image means the .ico resource could not be loaded, so the .png version is
			// tried next.
			if ( this.yesButton.Image == null )
			{
				this.yesButton.Image = LoadBitmap("LogicNP.CryptoLicensing.UsageReportingConsentForm_Yes.png");
			}
			this.noButton.Image = LoadBitmap("LogicNP.CryptoLicensing.UsageReportingConsentForm_No.ico");
			if ( this.noButton.Image == null )
			{
				this.noButton.Image = LoadBitmap("LogicNP.CryptoLicensing.UsageReportingConsentForm_No.png");
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Product Name
	/// </summary>
	public string ProductName
	{
		set
		{
			this.productName = value;
		}
		get
		{
			return this.productName;
		}
	}

	public bool ShowDialogInt(IWin32Window owner)
	{
		DialogResult res = this.ShowDialog();
		// Yes or Enter gives OK; No, Escape or closing the window gives Cancel, so only an
		// explicit yes returns true.
		return this.DialogResult == DialogResult.OK;
	}
}
}
