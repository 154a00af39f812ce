/*
 * Takes a new password typed twice in masked boxes and leaves the decision to the host form
 * through the OnSubmit and OnCancel events. Both boxes share one TextChanged handler, which
 * recomputes whether OK can be clicked after every edit in either box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara.Mivolor
{
	/// <summary>
	/// Admin password panel of FirstLaunchForm: two password boxes that must match. OK is enabled
	/// only while both hold the same non-empty text; the form reads Password on OnSubmit.
	/// </summary>
	public class PasswordSetupControl : UserControl
	{
		public Button bOK;
		public Button bCancel;
		private TextBox textBox1;
		private TextBox textBox2;
		private Label lMsg;

		public event EventHandler OnSubmit;
		public event EventHandler OnCancel;

		public string Password
		{
			// Only the first box is read; while OK is enabled it holds the same text as the
			// second.
			get { return textBox1.Text; }
		}

		public PasswordSetupControl()
		{
			InitializeComponent();
			// Both boxes start empty and no TextChanged has fired yet, so OK must start disabled
			// here.
			bOK.Enabled = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DesignTimeUtils.IsInRuntimeMode(this))
			{
				lMsg.Text = Language.GetInterfaceString("FirstLauchMessage");
				bOK.Text = Language.GetInterfaceString("btnOK");
				bCancel.Text = Language.GetInterfaceString("btnCancel");
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			bOK.Enabled = textBox1.Text.Length > 0 && textBox1.Text == textBox2.Text;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			// With no subscriber attached, clicking OK does nothing.
			OnSubmit?.Invoke(this, EventArgs.Empty);
		}

		private void bCancel_Click(object sender, EventArgs e)
		{
			OnCancel?.Invoke(this, EventArgs.Empty);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			lMsg = new Label();
			textBox1 = new TextBox();
			textBox2 = new TextBox();
			bOK = new Button();
			bCancel = new Button();
			SuspendLayout();

			lMsg.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lMsg.BackColor = Color.Transparent;
			lMsg.Location = new Point(357, 32);
			lMsg.Name = "lMsg";
			lMsg.Size = new Size(226, 104);
			lMsg.TabIndex = 0;
			lMsg.Text = "lMsg";

			textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			textBox1.Location = new Point(360, 139);
			textBox1.Name = "textBox1";
			textBox1.PasswordChar = '*';
			textBox1.Size = new Size(223, 20);
			textBox1.TabIndex = 1;
			textBox1.TextChanged += new EventHandler(textBox_TextChanged);

			textBox2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			textBox2.Location = new Point(360, 165);
			textBox2.Name = "textBox2";
			textBox2.PasswordChar = '*';
			textBox2.Size = new Size(223, 20);
			textBox2.TabIndex = 2;
			textBox2.TextChanged += new EventHandler(textBox_TextChanged);

			bOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bOK.Location = new Point(427, 191);
			bOK.Name = "bOK";
			bOK.Size = new Size(75, 23);
			bOK.TabIndex = 3;
			bOK.Text = "bOK";
			bOK.UseVisualStyleBackColor = true;
			bOK.Click += new EventHandler(bOK_Click);

			bCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bCancel.Location = new Point(508, 191);
			bCancel.Name = "bCancel";
			bCancel.Size = new Size(75, 23);
			bCancel.TabIndex = 4;
			bCancel.Text = "bCancel";
			bCancel.UseVisualStyleBackColor = true;
			bCancel.Click += new EventHandler(bCancel_Click);

			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.Transparent;
			Controls.Add(lMsg);
			Controls.Add(textBox1);
			Controls.Add(textBox2);
			Controls.Add(bOK);
			Controls.Add(bCancel);
			Name = "PasswordSetupControl";
			Size = new Size(607, 273);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
