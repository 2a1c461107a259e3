using System;
using System.Windows.Forms;
using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// Asks for the strength and name of a new key pair. OK is refused while the strength breaks
	/// the key strength rule (ErrorMessages.KeyStrengthInvalid, and EvaluationKeySizeLimit where
	/// the edition restricts key length).
	/// </summary>
	internal class NewKeyDialog : Form
	{
		internal TextBox textBoxName = new TextBox();
		private NumericUpDown numericUpDownStrength = new NumericUpDown();
		private Label labelNote = new Label();
		private Button buttonOK = new Button();
		private Button buttonCancel = new Button();

		internal NewKeyDialog()
		{
			Text = ProductConstants.ProductTitle;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(300, 130);
			textBoxName.SetBounds(10, 10, 280, 20);
			textBoxName.Text = "Key";
			numericUpDownStrength.SetBounds(10, 40, 80, 20);
			numericUpDownStrength.Minimum = 0;
			numericUpDownStrength.Maximum = 16384;
			numericUpDownStrength.Increment = 8;
			numericUpDownStrength.Value = 384;
			labelNote.SetBounds(100, 40, 190, 45);
			labelNote.Text = "The new key pair signs codes only once it is set active.";
			labelNote.Visible = false;
			buttonOK.Text = "OK";
			buttonOK.SetBounds(134, 98, 75, 23);
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(215, 98, 75, 23);
			Controls.AddRange(new Control[] { textBoxName, numericUpDownStrength, labelNote, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		/// <summary>
		/// Shows the note about new key pairs.
		/// </summary>
		internal bool IsNewKeyNote
		{
			get { return labelNote.Visible; }
			set { labelNote.Visible = value; }
		}

		internal int Strength
		{
			get { return (int)numericUpDownStrength.Value; }
			set { numericUpDownStrength.Value = value; }
		}

		/// <summary>
		/// Null when strength is allowed, else the message that refuses it.
		/// </summary>
		internal static string CheckStrength(int strength)
		{
			if (strength < 384 || strength > 3072 || strength % 8 != 0)
				return ErrorMessages.KeyStrengthInvalid;
			if (strength > 384 && CryptoLicenseGenerator.IsKeyLengthRestricted())
				return ErrorMessages.EvaluationKeySizeLimit;
			return null;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string error = CheckStrength(Strength);
			if (error != null)
			{
				MessageBox.Show(error, ErrorMessages.ProductCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
