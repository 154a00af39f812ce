/*
 * Dialog that sets the admin password on first launch via an embedded PasswordSetupControl: on
 * submit it updates the user with User.ADMINID if it exists, otherwise creates it, and closes with
 * OK; cancel closes with Cancel and writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace nordara.Mivolor
{
	public class FirstLaunchForm : Form
	{
		private System.ComponentModel.IContainer components;
		private PasswordSetupControl passwordSetupControl1;

		public FirstLaunchForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so it overrides the designer colour and
			// passwordSetupControl1 already exists for AcceptButton.
			BackColor = Parameters.BackColor;
			AcceptButton = passwordSetupControl1.bOK;
		}

		private void passwordSetupControl1_OnSubmit(object sender, EventArgs e)
		{
			if (User.IsExist(User.ADMINID))
				User.Update(User.ADMINID, "admin", passwordSetupControl1.Password, true);
			else
				User.Create(User.ADMINID, "admin", passwordSetupControl1.Password, true);

			DialogResult = DialogResult.OK;
			Close();
		}

		private void passwordSetupControl1_OnCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstLaunchForm));
			passwordSetupControl1 = new PasswordSetupControl();
			SuspendLayout();

			passwordSetupControl1.BackColor = System.Drawing.Color.Transparent;
			passwordSetupControl1.BackgroundImage = (System.Drawing.Image)resources.GetObject("passwordSetupControl1.BackgroundImage");
			passwordSetupControl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			passwordSetupControl1.Location = new System.Drawing.Point(0, 0);
			passwordSetupControl1.Name = "passwordSetupControl1";
			passwordSetupControl1.Size = new System.Drawing.Size(607, 273);
			passwordSetupControl1.TabIndex = 0;
			passwordSetupControl1.OnSubmit += new System.EventHandler(passwordSetupControl1_OnSubmit);
			passwordSetupControl1.OnCancel += new System.EventHandler(passwordSetupControl1_OnCancel);

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.FromArgb(161, 220, 251);
			ClientSize = new System.Drawing.Size(607, 273);
			ControlBox = false;
			Controls.Add(passwordSetupControl1);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "FirstLaunchForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			TopMost = true;
			ResumeLayout(false);
		}
	}
}
