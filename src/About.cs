using System;
using System.Drawing;
using System.Windows.Forms;

namespace CRV
{
	/// <summary>
	/// The About dialog: the program's title and an OK button that closes it.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button buttonOK;

		public About(string title)
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(12, 16);
			this.labelTitle.Size = new System.Drawing.Size(260, 20);
			this.labelTitle.Text = title;
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(104, 48);
			this.buttonOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(284, 84);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelTitle,
																		  this.buttonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
		} // end of public constructor
	} // end of public class About
} // end of namespace CRV
