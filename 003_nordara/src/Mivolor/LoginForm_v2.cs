/*
 * Shows a self-contained login dialog with a user list, a password box, a remember-password check
 * box and a recovery link. On load it localizes the captions and, when a protected log.pwd file
 * exists in the working directory, selects the saved user and fills in the saved password.
 * Pressing OK first writes or deletes that file according to the check box, then authenticates. A
 * successful login copies the user's ID, active flag and master flag into public fields and closes
 * with OK. Recovery either resets the admin password and restarts the application, or mails a new
 * eight-digit password and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EvroRix.Localization;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class LoginForm_v2 : Form
	{
		public Guid UserID;
		public bool IsActive;
		public bool IsMasterUser;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox rememberPasswordCheckBox;
		private System.Windows.Forms.Label loginCaption;
		private System.Windows.Forms.Label lPasswordRecovery;
		public System.Windows.Forms.Button bCancel;
		public System.Windows.Forms.Button bOK;
		public System.Windows.Forms.TextBox pass;
		public System.Windows.Forms.ComboBox login;

		public LoginForm_v2()
		{
			InitializeComponent();
			BackColor = Parameters.BackColor;
			Text = Language.GetInterfaceString("LoginForm");
			// Stays Cancel unless OnLogin succeeds, so closing through bCancel or the window frame
			// reports Cancel.
			DialogResult = DialogResult.Cancel;
			lPasswordRecovery.ForeColor = Color.Red;
			UserID = Guid.Empty;
			IsActive = false;
			AcceptButton = bOK;
			CancelButton = bCancel;
			// Filled here, before OnLoad calls TryLoadLogin, which looks up the saved name among
			// these items.
			login.Items.AddRange(GetUserList());
		}

		public string Login { get { return login.Text.Trim(); } }

		public string Pass { get { return pass.Text.Trim(); } }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			loginCaption.Text = Language.GetInterfaceString("loginCaption");
			lPasswordRecovery.Text = Language.GetInterfaceString("PasswordForgetLink");
			rememberPasswordCheckBox.Text = Language.GetInterfaceString("rememberPasswordCheckBox");
			bOK.Text = Language.GetInterfaceString("btnOK");
			bCancel.Text = Language.GetInterfaceString("btnCancel");

			TryLoadLogin();
		}

		private string[] GetUserList()
		{
			var strList = new List<string>();
			using (var conn = Db.UserDataConnection)
			{
				var cmd = conn.CreateCommand();
				cmd.CommandText = @"SELECT ""name"" FROM ""User"" ORDER BY ""name""";
				using (var reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						strList.Add(reader.GetString(0));
					}
				}
			}

			return strList.ToArray();
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			// The file is written only when a user is selected and User.IsMasterPassword rejects
			// the typed text. It stores the raw, untrimmed password box text, and it is written
			// before authentication, so a wrong password is saved too. If the box is checked but
			// no user is selected, any existing file stays unchanged.
			if (rememberPasswordCheckBox.Checked && login.SelectedItem != null && !User.IsMasterPassword(pass.Text))
			{
				var data = Encoding.UTF8.GetBytes(String.Format("{0}\r\n{1}", (String)login.SelectedItem, pass.Text));
				// ProtectedData with CurrentUser scope means only the same Windows account can
				// decrypt the file; the content is the name, a CRLF, then the password.
				File.WriteAllBytes("log.pwd", ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
			}
			else if (!rememberPasswordCheckBox.Checked)
				File.Delete("log.pwd");

			OnLogin();
		}

		private void bCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void lPasswordRecovery_Click(object sender, EventArgs e)
		{
			OnPasswordRecovery();
		}

		private void login_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Recovery needs a selected name, and changing the user always clears the password
			// box.
			lPasswordRecovery.Enabled = login.SelectedItem != null;
			pass.Text = String.Empty;
		}

		private void TryLoadLogin()
		{
			if (!File.Exists("log.pwd"))
				return;

			string[] lines;
			try
			{
				// Unprotect throws CryptographicException for a file from another Windows account
				// or a damaged file; the saved login is then ignored without any message.
				var data = ProtectedData.Unprotect(File.ReadAllBytes("log.pwd"), null, DataProtectionScope.CurrentUser);
				lines = Encoding.UTF8.GetString(data).Split(new[] { "\r\n" }, StringSplitOptions.None);
			}
			catch (CryptographicException)
			{
				return;
			}
			// With fewer than two parts there is no password line, so nothing is restored and the
			// check box stays unchecked.
			if (lines.Length < 2)
				return;

			rememberPasswordCheckBox.Checked = true;
			// If the saved name is no longer in the list, the selection stays unchanged, yet the
			// saved password is still filled in.
			for (int index = 0; index < login.Items.Count; index++)
			{
				if ((String) login.Items[index] == lines[0])
				{
					login.SelectedIndex = index;
					break;
				}
			}
			// Set after the selection because selecting an item raises SelectedIndexChanged, and
			// its handler, attached in InitializeComponent, clears the password box.
			pass.Text = lines[1];
			login.SelectedIndexChanged += login_SelectedIndexChanged;
		}

		#region public actions

		private void OnLogin()
		{
			// The fields are set and the dialog closed only on success; a failed attempt shows a
			// message and keeps the form open.
			User u = User.Authenticate(Login, Pass);
			if (u == null)
			{
				MessageBox.Show(Language.GetInterfaceString("BadLoginPass"), Language.GetInterfaceString("LoginForm"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			UserID = u.ID;
			IsActive = u.IsActive;
			IsMasterUser = u.IsMasterUser;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnPasswordRecovery()
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = @"SELECT count(*) FROM ""UserInfo"" WHERE ""userID""=@adminId";
				cmd.Parameters.AddWithValue("@adminId", User.ADMINID);
				int adminInfoCount = Convert.ToInt32(cmd.ExecuteScalar());

				cmd.CommandText = @"SELECT ""pass"" FROM ""User"" WHERE ""id""=@adminId";
				String masterPass = (String)cmd.ExecuteScalar();
				masterPass = masterPass.Trim();

				// When the admin has no UserInfo row but has a non-empty password, the admin
				// password is cleared to an empty string after confirmation and the application
				// restarts; no mail is sent.
				if (adminInfoCount == 0 && masterPass.Length > 0)
				{
                    if (MessageBox.Show(Language.GetInterfaceString("PasswordForgetQuestionNoEMail"), Language.GetInterfaceString("PasswordForgetLink"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    cmd.CommandText = @"UPDATE ""User"" SET ""pass"" = '' WHERE ""id""=@adminId";
                    cmd.ExecuteNonQuery();

                    Application.Restart();

					return ;				
				}
				
				var rnd = new byte[4];
				using (var rng = new RNGCryptoServiceProvider())
					rng.GetBytes(rnd);
				// The result always has eight digits. For example, 4294967295 % 90000000 =
				// 64967295, and adding 10000000 gives 74967295.
				String newPassword = (10000000 + BitConverter.ToUInt32(rnd, 0) % 90000000).ToString();
				cmd.CommandText = @"SELECT ""id"", ""active"" FROM ""User"" WHERE ""name"" = @login";
				// The command still carries @adminId from above; each query adds its own parameter
				// to the same collection.
				cmd.Parameters.AddWithValue("@login", Login);
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					if (reader.Read())
					{
						UserID = reader.GetGuid(0);
						IsActive = reader.GetByte(1) == 1;
					}
				}
                
				// If no row matches the name, UserID keeps its previous value; Guid.Empty ends
				// recovery without a message.
				if (UserID == Guid.Empty)
					return;

				cmd.CommandText = @"SELECT ""email"" FROM ""UserInfo"" WHERE ""userID"" = @uID";
				cmd.Parameters.AddWithValue("@uID", UserID);
				String eMail = cmd.ExecuteScalar() as String;
				// Without a stored e-mail there is nowhere to send the password, so recovery stops
				// without a message.
				if (String.IsNullOrEmpty(eMail))
					return;

				if (MessageBox.Show(Language.GetInterfaceString("PasswordForgetQuestion") + "\r\n" + eMail, Language.GetInterfaceString("PasswordForgetLink"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					return;

				if (UserID == Guid.Empty)
					return;

				var bodyBuilder = new StringBuilder();
				bodyBuilder.Append("Password recovery\r\n\r\n");
				bodyBuilder.AppendFormat("Your password was automativaly changed.\r\nNew password - {0}", newPassword);

				// Mailing happens before User.Update, so a failed Send throws out of the method
				// and leaves the stored password unchanged.
				using (var mailMessage = new MailMessage("noreply@mailhost.example", eMail))
				using (var smtp = new SmtpClient("mailhost.example"))
				{
					mailMessage.IsBodyHtml = false;
					mailMessage.BodyEncoding = Encoding.UTF8;
					mailMessage.Body = bodyBuilder.ToString();
					mailMessage.Subject = "Password recovery";

					var credentials = new NetworkCredential("noreply@mailhost.example", "<SMTP_PASSWORD>");
					smtp.UseDefaultCredentials = false;
					smtp.Credentials = credentials;
					smtp.Send(mailMessage);
				}

				// Stores the new password with the typed login and the active flag read from the
				// User row.
				User.Update(UserID, Login, newPassword, IsActive);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm_v2));
			this.rememberPasswordCheckBox = new System.Windows.Forms.CheckBox();
			this.loginCaption = new System.Windows.Forms.Label();
			this.lPasswordRecovery = new System.Windows.Forms.Label();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.pass = new System.Windows.Forms.TextBox();
			this.login = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// rememberPasswordCheckBox
			// 
			this.rememberPasswordCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.rememberPasswordCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.rememberPasswordCheckBox.ForeColor = System.Drawing.Color.MidnightBlue;
			this.rememberPasswordCheckBox.Location = new System.Drawing.Point(372, 143);
			this.rememberPasswordCheckBox.Name = "rememberPasswordCheckBox";
			this.rememberPasswordCheckBox.Size = new System.Drawing.Size(261, 22);
			this.rememberPasswordCheckBox.TabIndex = 13;
			this.rememberPasswordCheckBox.Text = "rememberPasswordCheckBox";
			this.rememberPasswordCheckBox.UseVisualStyleBackColor = true;
			// 
			// loginCaption
			// 
			this.loginCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.loginCaption.Location = new System.Drawing.Point(372, 9);
			this.loginCaption.Name = "loginCaption";
			this.loginCaption.Size = new System.Drawing.Size(260, 78);
			this.loginCaption.TabIndex = 12;
			this.loginCaption.Text = "loginCaption";
			// 
			// lPasswordRecovery
			// 
			this.lPasswordRecovery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lPasswordRecovery.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lPasswordRecovery.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lPasswordRecovery.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lPasswordRecovery.Location = new System.Drawing.Point(372, 229);
			this.lPasswordRecovery.Name = "lPasswordRecovery";
			this.lPasswordRecovery.Size = new System.Drawing.Size(260, 26);
			this.lPasswordRecovery.TabIndex = 11;
			this.lPasswordRecovery.Text = "lPasswordRecovery";
			this.lPasswordRecovery.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lPasswordRecovery.Click += new System.EventHandler(this.lPasswordRecovery_Click);
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.Location = new System.Drawing.Point(507, 181);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(125, 23);
			this.bCancel.TabIndex = 10;
			this.bCancel.Text = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.Location = new System.Drawing.Point(372, 181);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(125, 23);
			this.bOK.TabIndex = 9;
			this.bOK.Text = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// pass
			// 
			this.pass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pass.Location = new System.Drawing.Point(372, 117);
			this.pass.Name = "pass";
			this.pass.PasswordChar = '*';
			this.pass.Size = new System.Drawing.Size(260, 20);
			this.pass.TabIndex = 8;
			// 
			// login
			// 
			this.login.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.login.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.login.FormattingEnabled = true;
			this.login.Location = new System.Drawing.Point(372, 90);
			this.login.Name = "login";
			this.login.Size = new System.Drawing.Size(260, 21);
			this.login.TabIndex = 7;
			this.login.SelectedIndexChanged += new System.EventHandler(this.login_SelectedIndexChanged);
			// 
			// LoginForm_v2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
			this.BackgroundImage = global::nordara.Properties.Resources.keys;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(644, 281);
			this.Controls.Add(this.rememberPasswordCheckBox);
			this.Controls.Add(this.loginCaption);
			this.Controls.Add(this.lPasswordRecovery);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.pass);
			this.Controls.Add(this.login);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm_v2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LoginForm_v2";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
