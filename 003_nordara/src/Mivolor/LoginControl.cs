/*
 * Login panel with a login list, a password box, a remember-password option and a recovery link.
 * It reports actions through OnLogin and OnPasswordRecovery. With remembering on, the login and
 * the password, encrypted by Windows DPAPI for the current user, go to log.pwd. On Load, that file
 * preselects the login and refills the password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using EvroRix.Localization;

namespace nordara.Mivolor
{
	public class LoginControl : UserControl
	{
		private IContainer components;
		public Button bOK;
		public Button bCancel;
		public ComboBox login;
		public TextBox pass;
		private Label lPasswordRecovery;
		private Label loginCaption;
		private System.Windows.Forms.CheckBox rememberPasswordCheckBox;

		public LoginControl()
		{
			InitializeComponent();
			// Set after InitializeComponent, so red replaces the designer's MidnightBlue.
			lPasswordRecovery.ForeColor = Color.Red;
		}


		/// <summary>
		/// base.OnLoad raises Load, so LoginControl_Load restores the saved login before the
		/// captions are localized.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DesignTimeUtils.IsInRuntimeMode(this))
			{
				loginCaption.Text = Language.GetInterfaceString("loginCaption");
				lPasswordRecovery.Text = Language.GetInterfaceString("PasswordForgetLink");
				rememberPasswordCheckBox.Text = Language.GetInterfaceString("rememberPasswordCheckBox");
				bOK.Text = Language.GetInterfaceString("btnOK");
				bCancel.Text = Language.GetInterfaceString("btnCancel");
			}
		}

		// Event for entrance user into system
		protected event EventHandler m_onLogin;

		public event EventHandler OnLogin
		{
			add { m_onLogin += value; }
			remove { m_onLogin -= value; }
		}

		// Event for password recovery request
		protected event EventHandler m_onPasswordRecovery;

		public event EventHandler OnPasswordRecovery
		{
			add { m_onPasswordRecovery += value; }
			remove { m_onPasswordRecovery -= value; }
		}

		void bOK_Click(object sender, EventArgs e)
		{
			// Saves only when remembering is checked, a login is selected and
			// User.IsMasterPassword rejects the text. Unchecking deletes the file, and any other
			// case leaves it unchanged. OnLogin handlers run after this.
			if (rememberPasswordCheckBox.Checked && login.SelectedItem != null && !User.IsMasterPassword(pass.Text))
			{
				// Relative path, resolved against the working directory: first line is the login,
				// second the Base64 DPAPI blob.
				File.WriteAllText("log.pwd", String.Format("{0}\r\n{1}", (string) login.SelectedItem, ProtectPassword(pass.Text)));
			}
			else if (!rememberPasswordCheckBox.Checked)
				File.Delete("log.pwd");

			if (m_onLogin != null)
			{
				m_onLogin(this, new EventArgs());
			}
		}

		void lPasswordRecovery_Click(object sender, EventArgs e)
		{
			m_onPasswordRecovery?.Invoke(this, new EventArgs());
		}

		void login_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changing the login clears any typed password; recovery needs a selected login.
			lPasswordRecovery.Enabled = login.SelectedItem != null;
			pass.Text = String.Empty;
		}

		void LoginControl_Load(object sender, EventArgs e)
		{
			TryLoadLogin();
			// Hooked after restoring, so selecting the saved login does not clear the restored
			// password.
			login.SelectedIndexChanged += new System.EventHandler(this.login_SelectedIndexChanged);
		}

		/// <summary>
		/// Returns silently if the file is missing, has under two lines or fails to decrypt. If the
		/// saved login is not among the items present at Load, the password is still filled in with
		/// nothing selected.
		/// </summary>
		void TryLoadLogin()
		{
			if (!File.Exists("log.pwd")) return;
			string[] lines = File.ReadAllLines("log.pwd");
			if (lines.Length < 2) return;
			string password = UnprotectPassword(lines[1]);
			if (password == null) return;
			rememberPasswordCheckBox.Checked = true;
			for (int i = 0; i < login.Items.Count; i++)
			{
				if ((string) login.Items[i] == lines[0])
				{
					login.SelectedIndex = i;
					break;
				}
			}

			pass.Text = password;
		}

		private static string ProtectPassword(string password)
		{
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		/// <summary>
		/// Returns null for invalid Base64 or a blob DPAPI rejects, such as one written by another
		/// Windows user, so TryLoadLogin ignores the file.
		/// </summary>
		private static string UnprotectPassword(string stored)
		{
			try
			{
				byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(data);
			}
			catch (FormatException)
			{
				return null;
			}
			catch (CryptographicException)
			{
				return null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			login = new ComboBox();
			pass = new TextBox();
			bOK = new Button();
			bCancel = new Button();
			lPasswordRecovery = new Label();
			loginCaption = new Label();
			rememberPasswordCheckBox = new CheckBox();
			SuspendLayout();

			login.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			login.DropDownStyle = ComboBoxStyle.DropDownList;
			login.FormattingEnabled = true;
			login.Location = new Point(371, 98);
			login.Name = "login";
			login.Size = new Size(260, 21);
			login.TabIndex = 0;

			pass.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			pass.Location = new Point(371, 125);
			pass.Name = "pass";
			pass.PasswordChar = '*';
			pass.Size = new Size(260, 20);
			pass.TabIndex = 1;

			bOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bOK.Location = new Point(371, 189);
			bOK.Name = "bOK";
			bOK.Size = new Size(125, 23);
			bOK.TabIndex = 2;
			bOK.Text = "bOK";
			bOK.UseVisualStyleBackColor = true;
			bOK.Click += new EventHandler(this.bOK_Click);

			bCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bCancel.Location = new Point(506, 189);
			bCancel.Name = "bCancel";
			bCancel.Size = new Size(125, 23);
			bCancel.TabIndex = 3;
			bCancel.Text = "bCancel";
			bCancel.UseVisualStyleBackColor = true;

			lPasswordRecovery.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			lPasswordRecovery.Cursor = Cursors.Hand;
			lPasswordRecovery.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point,
				((byte) (204)));
			lPasswordRecovery.ForeColor = Color.MidnightBlue;
			lPasswordRecovery.Location = new Point(371, 237);
			lPasswordRecovery.Name = "lPasswordRecovery";
			lPasswordRecovery.Size = new Size(260, 26);
			lPasswordRecovery.TabIndex = 4;
			lPasswordRecovery.Text = "lPasswordRecovery";
			lPasswordRecovery.TextAlign = ContentAlignment.TopRight;
			lPasswordRecovery.Click += new EventHandler(this.lPasswordRecovery_Click);

			loginCaption.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			loginCaption.Location = new Point(371, 17);
			loginCaption.Name = "loginCaption";
			loginCaption.Size = new Size(260, 78);
			loginCaption.TabIndex = 5;
			loginCaption.Text = "loginCaption";

			rememberPasswordCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			rememberPasswordCheckBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point,
				((byte) (204)));
			rememberPasswordCheckBox.ForeColor = Color.MidnightBlue;
			rememberPasswordCheckBox.Location = new Point(371, 151);
			rememberPasswordCheckBox.Name = "rememberPasswordCheckBox";
			rememberPasswordCheckBox.Size = new Size(261, 22);
			rememberPasswordCheckBox.TabIndex = 6;
			rememberPasswordCheckBox.Text = "rememberPasswordCheckBox";
			rememberPasswordCheckBox.UseVisualStyleBackColor = true;

			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.Transparent;
			BackgroundImage = Properties.Resources.keys;
			BackgroundImageLayout = ImageLayout.None;
			BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(rememberPasswordCheckBox);
			Controls.Add(loginCaption);
			Controls.Add(lPasswordRecovery);
			Controls.Add(bCancel);
			Controls.Add(bOK);
			Controls.Add(pass);
			Controls.Add(login);
			Name = "LoginControl";
			Size = new Size(654, 263);
			Load += new EventHandler(this.LoginControl_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
