/*
 * Borderless first-launch dialog that takes the admin password twice in its own text boxes. When
 * OK is pressed, it updates or creates the User.ADMINID user with that password and closes with
 * OK. Cancel or Esc closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara.Mivolor
{
	public class FirstLaunchForm_v2 : Form
	{
		private System.ComponentModel.IContainer components;
		private Button bCancel;
		public Button bOK;
		private TextBox textBox2;
		private TextBox textBox1;
		private Label lMsg;

		public FirstLaunchForm_v2()
		{
			InitializeComponent();
			BackColor = Parameters.BackColor;
			AcceptButton = bOK;
			CancelButton = bCancel;
			// OK stays disabled until textBox1_TextChanged sees two matching, non-empty entries.
			bOK.Enabled = false;

			// Set after InitializeComponent, so the localized strings replace the designer
			// placeholders.
			lMsg.Text = Language.GetInterfaceString("FirstLauchMessage");
			bOK.Text = Language.GetInterfaceString("btnOK");
			bCancel.Text = Language.GetInterfaceString("btnCancel");
		}

		/// <summary>
		/// Handles TextChanged for both boxes, so either edit rechecks. For example "abc"/"abc"
		/// enables OK, while "abc"/"ab" or two empty boxes disable it.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			string pass1 = textBox1.Text;
			string pass2 = textBox2.Text;
			bOK.Enabled = (pass1.Length > 0 && pass2.Length > 0 && pass1 == pass2);
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			if (User.IsExist(User.ADMINID))
				User.Update(User.ADMINID, "admin", textBox1.Text, true);
			else
				User.Create(User.ADMINID, "admin", textBox1.Text, true);

			DialogResult = DialogResult.OK;
			Close();
		}

		private void bCancel_Click(object sender, EventArgs e)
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstLaunchForm_v2));
			bCancel = new System.Windows.Forms.Button();
			bOK = new System.Windows.Forms.Button();
			textBox2 = new System.Windows.Forms.TextBox();
			textBox1 = new System.Windows.Forms.TextBox();
			lMsg = new System.Windows.Forms.Label();
			SuspendLayout();

			bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			bCancel.Location = new System.Drawing.Point(508, 236);
			bCancel.Name = "bCancel";
			bCancel.Size = new System.Drawing.Size(75, 23);
			bCancel.TabIndex = 9;
			bCancel.Text = "bCancel";
			bCancel.UseVisualStyleBackColor = true;
			bCancel.Click += new System.EventHandler(bCancel_Click);

			bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			bOK.Location = new System.Drawing.Point(508, 207);
			bOK.Name = "bOK";
			bOK.Size = new System.Drawing.Size(75, 23);
			bOK.TabIndex = 8;
			bOK.Text = "bOK";
			bOK.UseVisualStyleBackColor = true;
			bOK.Click += new System.EventHandler(bOK_Click);

			textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			textBox2.Location = new System.Drawing.Point(360, 181);
			textBox2.Name = "textBox2";
			textBox2.PasswordChar = '*';
			textBox2.Size = new System.Drawing.Size(223, 20);
			textBox2.TabIndex = 7;
			textBox2.TextChanged += new System.EventHandler(textBox1_TextChanged);

			textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			textBox1.Location = new System.Drawing.Point(360, 155);
			textBox1.Name = "textBox1";
			textBox1.PasswordChar = '*';
			textBox1.Size = new System.Drawing.Size(223, 20);
			textBox1.TabIndex = 6;
			textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);

			lMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			lMsg.BackColor = System.Drawing.Color.Transparent;
			lMsg.Location = new System.Drawing.Point(357, 48);
			lMsg.Name = "lMsg";
			lMsg.Size = new System.Drawing.Size(226, 104);
			lMsg.TabIndex = 5;
			lMsg.Text = "lMsg";

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.FromArgb(161, 220, 251);
			BackgroundImage = (Image) Properties.Resources.keys;
			BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			ClientSize = new System.Drawing.Size(623, 289);
			Controls.Add(bCancel);
			Controls.Add(bOK);
			Controls.Add(textBox2);
			Controls.Add(textBox1);
			Controls.Add(lMsg);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "FirstLaunchForm_v2";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "FirstLaunchForm_v2";
			TopMost = true;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
