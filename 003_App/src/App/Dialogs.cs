using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Asks the user for one line of text. Each call returns the text entered, or null when the
	/// user cancels.
	/// </summary>
	internal static class Dialogs
	{
		/// <summary>
		/// With allowEmpty false an empty answer counts as cancelled and gives null.
		/// </summary>
		internal static string GetUserInput(string prompt, string text, bool allowEmpty = true)
		{
			using (Form form = new Form())
			{
				Label label = new Label();
				TextBox textBox = new TextBox();
				Button okButton = new Button();
				Button cancelButton = new Button();

				form.Text = ProductConstants.ProductTitle;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
				form.ClientSize = new Size(400, 100);

				label.Text = prompt;
				label.SetBounds(10, 10, 380, 20);
				textBox.Text = text;
				textBox.SetBounds(10, 35, 380, 20);
				okButton.Text = "OK";
				okButton.DialogResult = DialogResult.OK;
				okButton.SetBounds(234, 68, 75, 23);
				cancelButton.Text = "Cancel";
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.SetBounds(315, 68, 75, 23);

				form.Controls.AddRange(new Control[] { label, textBox, okButton, cancelButton });
				form.AcceptButton = okButton;
				form.CancelButton = cancelButton;

				if (form.ShowDialog() != DialogResult.OK)
					return null;
				if (!allowEmpty && textBox.Text.Length == 0)
					return null;
				return textBox.Text;
			}
		}
	}
}
