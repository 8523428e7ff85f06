/*
 * Builds a fixed-size About dialog showing the plug-in's icon and the filter's name plus "
 * effect", with an OK button (also on Enter) that returns DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace PaintDotNet.Effects
{
	/// <summary>
	/// About box of the effect: its name and icon, and OK.
	/// </summary>
	public class FormAbout : Form
	{
		private System.Windows.Forms.PictureBox pictureIcon;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Button buttonOk;

		public FormAbout()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.labelName = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureIcon
			// 
			this.pictureIcon.Image = global::UnsharpMask.UnsharpMaskResource.icon;
			this.pictureIcon.Location = new System.Drawing.Point(16, 16);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(32, 32);
			this.pictureIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(64, 24);
			this.labelName.Name = "labelName";
			this.labelName.Text = new Pribero.UnsharpMask().Name() + " effect";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(112, 64);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(76, 24);
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			// 
			// FormAbout
			// 
			this.AcceptButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(300, 100);
			this.Controls.Add(this.pictureIcon);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
