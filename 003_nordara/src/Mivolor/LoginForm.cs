/*
 * Shows a login dialog that hosts a LoginControl, fills its user list from the User table and
 * reacts to the control's login and password-recovery events. A successful login copies the
 * authenticated user's ID, active flag and master flag into public fields and closes the dialog
 * with OK. Closing it any other way leaves the Cancel result set in the constructor. Password
 * recovery either clears the admin password and restarts the application, or mails a new random
 * eight-digit password to the user's stored address and then saves it through User.Update.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EvroRix.Localization;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class LoginForm : Form
	{
		/// <summary>
		/// Guid.Empty until a login succeeds or password recovery finds the typed user name;
		/// callers read it after the dialog closes.
		/// </summary>
		public Guid UserID;
		public bool IsActive;
		public bool IsMasterUser;

		private System.ComponentModel.IContainer components;
		private LoginControl loginControl;

		public LoginForm()
		{
			InitializeComponent();
			BackColor = Parameters.BackColor;

			Text = Language.GetInterfaceString("LoginForm");
			UserID = Guid.Empty;
			IsActive = false;
			loginControl.Dock = DockStyle.Fill;
			this.AcceptButton = loginControl.bOK;
			this.CancelButton = loginControl.bCancel;
			// This is the default outcome, and only loginControl_OnLogin switches it to OK, so
			// closing the window by any other route reports Cancel.
			this.DialogResult = DialogResult.Cancel;
			// Items are added in the order GetUserList returns them, which the SQL already sorts
			// by name.
			loginControl.login.Items.AddRange(GetUserList());
		}

		/// <summary>
		/// Both values are trimmed, so spaces typed before or after the text never reach
		/// User.Authenticate or the recovery lookup.
		/// </summary>
		public string Login { get { return loginControl.login.Text.Trim(); } }

		public string Pass { get { return loginControl.pass.Text.Trim(); } }

		private string[] GetUserList()
		{
			var strList = new System.Collections.Generic.List<string>();
			using ( var conn = Db.UserDataConnection)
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

		/// <summary>
		/// The fields are set and the dialog closed only on success; a failed attempt shows a
		/// message and leaves the form open for another try.
		/// </summary>
		private void loginControl_OnLogin(object sender, EventArgs e)
		{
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

		private void loginControl_OnPasswordRecovery(object sender, EventArgs e)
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

				// When the admin has no UserInfo row, and so no address to mail, but does have a
				// non-empty password, the user is asked to confirm. On confirmation the admin
				// password is set to an empty string and the application restarts instead of
				// mailing anything.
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
				// Produces an eight-digit code: the random 32-bit value modulo 90000000 lies in
				// 0..89999999, and adding 10000000 gives 10000000..99999999. For example,
				// 123456789 % 90000000 = 33456789, which gives 43456789.
				String newPassword = (10000000 + BitConverter.ToUInt32(rnd, 0) % 90000000).ToString();
				cmd.CommandText = @"SELECT ""id"", ""active"" FROM ""User"" WHERE ""name"" = @login";
				// The same command object keeps its earlier @adminId parameter, and each later
				// query adds the parameter it needs to that growing collection.
				cmd.Parameters.AddWithValue("@login", Login);
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					if (reader.Read())
					{
						UserID = reader.GetGuid(0);
						IsActive = reader.GetByte(1) == 1;
					}
				}
                
				// If no row matches the typed name, UserID keeps its previous value; when that
				// value is Guid.Empty, recovery stops without any message.
				if (UserID == Guid.Empty)
					return;

				cmd.CommandText = @"SELECT ""email"" FROM ""UserInfo"" WHERE ""userID"" = @uID";
				cmd.Parameters.AddWithValue("@uID", UserID);
				String eMail = cmd.ExecuteScalar() as String;
				// A user without an e-mail in UserInfo gets no recovery and no message.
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

				// The mail is sent before the password is stored, so if Send throws, the exception
				// leaves the method and the old password stays in place.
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

				// Saves the new password together with the typed login and the active flag read
				// above.
				User.Update(UserID, Login, newPassword, IsActive);
			}
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.loginControl = new nordara.Mivolor.LoginControl();
            this.SuspendLayout();
            // 
            // loginControl
            // 
            this.loginControl.BackColor = System.Drawing.Color.Transparent;
            this.loginControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("loginControl.BackgroundImage")));
            this.loginControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.loginControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.loginControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loginControl.Location = new System.Drawing.Point(0, 0);
            this.loginControl.Name = "loginControl";
            this.loginControl.Size = new System.Drawing.Size(646, 276);
            this.loginControl.TabIndex = 0;
            this.loginControl.OnLogin += new System.EventHandler(this.loginControl_OnLogin);
            this.loginControl.OnPasswordRecovery += new System.EventHandler(this.loginControl_OnPasswordRecovery);
            // 
            // LoginForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
            this.ClientSize = new System.Drawing.Size(646, 276);
            this.Controls.Add(this.loginControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LoginForm";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
	}
}
