/*
 * A WinForms panel that collects a name, e-mail, phone, city and password, plus three agreement
 * check boxes, and exposes each of them as a property for the host form to fill or read. Clicking
 * OK only raises OnExecuteRegistry, so any checking and saving falls to the event's handler.
 * Cancel sets the host form's DialogResult to Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara
{
	/// <summary>
	/// Registration panel of UserRegistryForm: user data, password and three agreements. The
	/// register button fires OnExecuteRegistry; it is enabled only while the licence is agreed.
	/// </summary>
	public class RegistryControl : UserControl
	{
		public Button bOK;
		public Button bCancel;
		private TextBox tbName;
		private TextBox tbEMail;
		private TextBox tbPhone;
		private TextBox tbCity;
		private TextBox tbPassword;
		private CheckBox cbRegisterCyvotroSites;
		private CheckBox cbReceiveNews;
		private CheckBox cbLicenceAgreed;
		private Label lName;
		private Label lEMail;
		private Label lPhone;
		private Label lCity;
		private Label lPassword;

		public event EventHandler OnExecuteRegistry;

		public string UserName
		{
			get { return tbName.Text; }
			set { tbName.Text = value; }
		}

		public string UserEMail
		{
			get { return tbEMail.Text; }
			set { tbEMail.Text = value; }
		}

		public string UserPhone
		{
			get { return tbPhone.Text; }
			set { tbPhone.Text = value; }
		}

		public string UserCity
		{
			get { return tbCity.Text; }
			set { tbCity.Text = value; }
		}

		/// <summary>
		/// This property is read-only, unlike the other text properties, so the password box cannot
		/// be pre-filled through this control.
		/// </summary>
		public string Password
		{
			get { return tbPassword.Text; }
		}

		public bool IsRegisterCyvotroSites
		{
			get { return cbRegisterCyvotroSites.Checked; }
			set { cbRegisterCyvotroSites.Checked = value; }
		}

		public bool IsReceiveNews
		{
			get { return cbReceiveNews.Checked; }
			set { cbReceiveNews.Checked = value; }
		}

		public bool IsLicenceAgreed
		{
			get { return cbLicenceAgreed.Checked; }
			set { cbLicenceAgreed.Checked = value; }
		}

		public RegistryControl()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Localized text replaces the designer placeholders only at run time. The e-mail and
			// city labels and the three check boxes keep their fixed English text.
			if (nordara.Mivolor.DesignTimeUtils.IsInRuntimeMode(this))
			{
				lName.Text = Language.GetInterfaceString("UserEditor_Name");
				lPhone.Text = Language.GetInterfaceString("phone");
				lPassword.Text = Language.GetInterfaceString("UserEditor_Pass");
				bOK.Text = Language.GetInterfaceString("btnOK");
				bCancel.Text = Language.GetInterfaceString("btnCancel");
			}
		}

		private void cbLicenceAgreed_CheckedChanged(object sender, EventArgs e)
		{
			bOK.Enabled = cbLicenceAgreed.Checked;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			OnExecuteRegistry?.Invoke(this, EventArgs.Empty);
		}

		#region Component Designer generated code

		/// <summary>
		/// One loop lays out the five label and box pairs 30 pixels apart; for example, the pair at
		/// i = 3 (city) puts the label at y 110 and the box at y 108. Tab order runs 0–4 for the
		/// boxes, 5–7 for the check boxes and 8–9 for the buttons.
		/// </summary>
		private void InitializeComponent()
		{
			lName = new Label();
			lEMail = new Label();
			lPhone = new Label();
			lCity = new Label();
			lPassword = new Label();
			tbName = new TextBox();
			tbEMail = new TextBox();
			tbPhone = new TextBox();
			tbCity = new TextBox();
			tbPassword = new TextBox();
			cbRegisterCyvotroSites = new CheckBox();
			cbReceiveNews = new CheckBox();
			cbLicenceAgreed = new CheckBox();
			bOK = new Button();
			bCancel = new Button();
			SuspendLayout();

			Label[] labels = { lName, lEMail, lPhone, lCity, lPassword };
			TextBox[] boxes = { tbName, tbEMail, tbPhone, tbCity, tbPassword };
			string[] names = { "lName", "lEMail", "lPhone", "lCity", "lPassword" };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].BackColor = Color.Transparent;
				labels[i].Location = new Point(250, 20 + i * 30);
				labels[i].Name = names[i];
				labels[i].Size = new Size(110, 20);
				labels[i].Text = names[i];
				boxes[i].Location = new Point(366, 18 + i * 30);
				boxes[i].Name = "tb" + names[i].Substring(1);
				boxes[i].Size = new Size(210, 20);
				boxes[i].TabIndex = i;
			}
			lEMail.Text = "E-mail";
			lCity.Text = "City";
			tbPassword.PasswordChar = '*';

			CheckBox[] checks = { cbRegisterCyvotroSites, cbReceiveNews, cbLicenceAgreed };
			string[] texts = { "Register on the Cyvotro sites", "Receive news", "I agree with the licence" };
			for (int i = 0; i < checks.Length; i++)
			{
				checks[i].BackColor = Color.Transparent;
				checks[i].Location = new Point(250, 175 + i * 25);
				checks[i].Size = new Size(326, 22);
				checks[i].TabIndex = 5 + i;
				checks[i].Text = texts[i];
			}
			cbRegisterCyvotroSites.Name = "cbRegisterCyvotroSites";
			cbReceiveNews.Name = "cbReceiveNews";
			cbLicenceAgreed.Name = "cbLicenceAgreed";
			cbLicenceAgreed.CheckedChanged += new EventHandler(cbLicenceAgreed_CheckedChanged);

			bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bOK.Enabled = false;
			bOK.Location = new Point(370, 320);
			bOK.Name = "bOK";
			bOK.Size = new Size(100, 23);
			bOK.TabIndex = 8;
			bOK.Text = "bOK";
			bOK.UseVisualStyleBackColor = true;
			bOK.Click += new EventHandler(bOK_Click);

			bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bCancel.DialogResult = DialogResult.Cancel;
			bCancel.Location = new Point(476, 320);
			bCancel.Name = "bCancel";
			bCancel.Size = new Size(100, 23);
			bCancel.TabIndex = 9;
			bCancel.Text = "bCancel";
			bCancel.UseVisualStyleBackColor = true;

			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.Transparent;
			BackgroundImage = Properties.Resources.registry;
			BackgroundImageLayout = ImageLayout.None;
			Controls.AddRange(labels);
			Controls.AddRange(boxes);
			Controls.AddRange(checks);
			Controls.Add(bOK);
			Controls.Add(bCancel);
			Name = "RegistryControl";
			Size = new Size(596, 367);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
