/*
 * Configuration control for NumericValuePlugin, showing a number box limited to 0–255 whose value
 * the plugin stores as one byte in each license.
 */
using System.Windows.Forms;

namespace App
{
	internal class NumericValuePanel : System.Windows.Forms.UserControl
	{
		internal NumericValuePlugin plugin;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblValue;
		/// <summary>
		/// Internal so the plugin can read Value directly.
		/// </summary>
		internal System.Windows.Forms.NumericUpDown valueInput;
		private System.Windows.Forms.Label lblDescription;

		public NumericValuePanel()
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
			this.lblValue = new System.Windows.Forms.Label();
			this.valueInput = new System.Windows.Forms.NumericUpDown();
			this.lblDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.valueInput)).BeginInit();
			this.SuspendLayout();
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(9, 10);
			this.lblValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(195, 13);
			this.lblValue.TabIndex = 0;
			this.lblValue.Text = "Value to store in the license:";
			// 
			// valueInput
			// 
			this.valueInput.Location = new System.Drawing.Point(226, 8);
			this.valueInput.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.valueInput.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.valueInput.Name = "valueInput";
			this.valueInput.Size = new System.Drawing.Size(52, 20);
			this.valueInput.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(9, 37);
			this.lblDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(350, 72);
			this.lblDescription.TabIndex = 2;
			this.lblDescription.Text = "The value selected above is stored as custom data in each generated license.";
			// 
			// NumericValuePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.valueInput);
			this.Controls.Add(this.lblValue);
			this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.Name = "NumericValuePanel";
			this.Size = new System.Drawing.Size(402, 123);
			((System.ComponentModel.ISupportInitialize)(this.valueInput)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
