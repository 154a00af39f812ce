/*
 * Four WinForms classes manage application users and their registration. UserListControl reads
 * users from the Firebird "User" table into a list and can delete the selected one. UserEditor
 * shows one user's name, an empty password field and the active flag, and raises create or save
 * events. UserManagerForm connects the two: a selection in the list is loaded into the editor, and
 * create or save calls the static User methods and then reloads the list. UserRegistryForm sends
 * the details from a RegistryControl as an HTTP GET query and, if the server accepts them, stores
 * email, phone and city in the "UserInfo" table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using nordara;
using EvroRix.Localization;
using iolib;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class UserEditor : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The user being edited; null means nothing is loaded, and then Save stays disabled.
		/// </summary>
		protected User m_User;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox name;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.Label lPass;
		private System.Windows.Forms.TextBox pass;
		private System.Windows.Forms.Button bSave;
		private System.Windows.Forms.CheckBox active;
		private System.Windows.Forms.Button bCreate;
		
		public User User
		{
			get { return m_User; }
			// Input checks are detached while the fields are filled, so these programmatic text
			// changes do not run InputCheck halfway through. The password field is always cleared,
			// so a stored password is never shown. The active box is locked for the admin user, so
			// that user cannot be deactivated here.
			set
			{
				m_User = value;
				this.bSave.Enabled = m_User != null;
				this.DisconnectInputChecks();
				if(m_User != null)
				{
					this.name.Text = m_User.Name;
					this.pass.Text = String.Empty;
					this.active.Checked = m_User.IsActive;
					this.active.Enabled = !m_User.IsAdmin;
				}
				else
				{
					this.name.Text = this.pass.Text = String.Empty;
					this.active.Checked = false;
					this.bCreate.Enabled = this.bSave.Enabled = false;
				}
				this.ConnectInputChecks();
			}
		}

		/// <summary>
		/// These read the controls directly, so callers get what was typed rather than the values
		/// in m_User.
		/// </summary>
		public string Login { get { return name.Text; } }
		public string Password { get { return pass.Text; } }
		public bool Active { get { return active.Checked; } }

		public UserEditor()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			this.User = null;
			this.ConnectInputChecks();
		}

		/// <summary>
		/// Localized captions are applied only at run time, so the designer keeps showing the
		/// placeholder control names.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			if(DesignTimeUtils.IsInRuntimeMode(this))
			{
				this.lName.Text = Language.GetInterfaceString("UserEditor_Name");
				this.lPass.Text = Language.GetInterfaceString("UserEditor_Pass");
				this.active.Text = Language.GetInterfaceString("UserEditor_Active");
				this.bCreate.Text = Language.GetInterfaceString("bCreate");
				this.bSave.Text = Language.GetInterfaceString("bSave");
			}
		}

		private void ConnectInputChecks()
		{
			this.name.TextChanged += new EventHandler(InputCheck);
			this.pass.TextChanged += new EventHandler(InputCheck);
			this.active.CheckedChanged += new EventHandler(InputCheck);
		}

		/// <summary>
		/// Removing a newly built delegate works because delegates compare equal when they have the
		/// same target and method.
		/// </summary>
		private void DisconnectInputChecks()
		{
			this.name.TextChanged -= new EventHandler(InputCheck);
			this.pass.TextChanged -= new EventHandler(InputCheck);
			this.active.CheckedChanged -= new EventHandler(InputCheck);
		}

		/// <summary>
		/// Create needs both a name and a password, while Save needs a name and a loaded user but
		/// accepts an empty password. For example, with name "bob", an empty password and a loaded
		/// user, Save is enabled and Create is not.
		/// </summary>
		private void InputCheck(object sender, EventArgs e)
		{
			this.bCreate.Enabled = this.name.Text.Length > 0 && this.pass.Text.Length > 0;
			this.bSave.Enabled = this.name.Text.Length > 0 && this.User != null;
		}

		protected event EventHandler m_onCreate;
		/// <summary>
		/// Public add and remove accessors forward to the protected events, so a derived class can
		/// raise or inspect them directly.
		/// </summary>
		public event EventHandler OnCreate { add { m_onCreate += value; } remove { m_onCreate -= value; } }
		protected event EventHandler m_onSave;
		public event EventHandler OnSave { add { m_onSave += value; } remove { m_onSave -= value; } }

		/// <summary>
		/// The same conditions as in InputCheck are checked again here, and the event is raised
		/// only when there is a subscriber.
		/// </summary>
		private void bCreate_Click(object sender, System.EventArgs e)
		{
			if(this.m_onCreate != null && this.name.Text.Length > 0 && this.pass.Text.Length > 0)
				this.m_onCreate(this, new EventArgs());
		}

		private void bSave_Click(object sender, System.EventArgs e)
		{
			if(this.m_onSave != null && this.name.Text.Length > 0)
				this.m_onSave(this, new EventArgs());
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.name = new System.Windows.Forms.TextBox();
			this.lName = new System.Windows.Forms.Label();
			this.lPass = new System.Windows.Forms.Label();
			this.pass = new System.Windows.Forms.TextBox();
			this.bSave = new System.Windows.Forms.Button();
			this.active = new System.Windows.Forms.CheckBox();
			this.bCreate = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// name
			// 
			this.name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.name.Location = new System.Drawing.Point(19, 41);
			this.name.Name = "name";
			this.name.Size = new System.Drawing.Size(296, 20);
			this.name.TabIndex = 0;
			// 
			// lName
			// 
			this.lName.AutoSize = true;
			this.lName.BackColor = System.Drawing.Color.Transparent;
			this.lName.Location = new System.Drawing.Point(16, 25);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(37, 13);
			this.lName.TabIndex = 1;
			this.lName.Text = "lName";
			// 
			// lPass
			// 
			this.lPass.AutoSize = true;
			this.lPass.BackColor = System.Drawing.Color.Transparent;
			this.lPass.Location = new System.Drawing.Point(16, 91);
			this.lPass.Name = "lPass";
			this.lPass.Size = new System.Drawing.Size(32, 13);
			this.lPass.TabIndex = 2;
			this.lPass.Text = "lPass";
			// 
			// pass
			// 
			this.pass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pass.Location = new System.Drawing.Point(19, 107);
			this.pass.Name = "pass";
			this.pass.PasswordChar = '*';
			this.pass.Size = new System.Drawing.Size(296, 20);
			this.pass.TabIndex = 3;
			// 
			// bSave
			// 
			this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bSave.Enabled = false;
			this.bSave.Location = new System.Drawing.Point(240, 191);
			this.bSave.Name = "bSave";
			this.bSave.Size = new System.Drawing.Size(75, 23);
			this.bSave.TabIndex = 4;
			this.bSave.Text = "bSave";
			this.bSave.UseVisualStyleBackColor = true;
			this.bSave.Click += new System.EventHandler(this.bSave_Click);
			// 
			// active
			// 
			this.active.AutoSize = true;
			this.active.BackColor = System.Drawing.Color.Transparent;
			this.active.Location = new System.Drawing.Point(19, 152);
			this.active.Name = "active";
			this.active.Size = new System.Drawing.Size(55, 17);
			this.active.TabIndex = 5;
			this.active.Text = "active";
			this.active.UseVisualStyleBackColor = false;
			// 
			// bCreate
			// 
			this.bCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bCreate.Enabled = false;
			this.bCreate.Location = new System.Drawing.Point(19, 191);
			this.bCreate.Name = "bCreate";
			this.bCreate.Size = new System.Drawing.Size(75, 23);
			this.bCreate.TabIndex = 6;
			this.bCreate.Text = "bCreate";
			this.bCreate.UseVisualStyleBackColor = true;
			this.bCreate.Click += new System.EventHandler(this.bCreate_Click);
			// 
			// UserEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.bCreate);
			this.Controls.Add(this.active);
			this.Controls.Add(this.bSave);
			this.Controls.Add(this.pass);
			this.Controls.Add(this.lPass);
			this.Controls.Add(this.lName);
			this.Controls.Add(this.name);
			this.Name = "UserEditor";
			this.Size = new System.Drawing.Size(338, 237);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}


	public class UserListControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.ListView userList;
		private System.Windows.Forms.Button bDelete;

		public UserListControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// The handler is attached after InitializeComponent, because the list view does not
			// exist before that call.
			this.userList.SelectedIndexChanged += new EventHandler(userList_SelectedIndexChanged);
		}

		private void UserListControl_Load(object sender, System.EventArgs e)
		{
			// The database is queried only at run time, so opening the control in the designer
			// needs no connection.
			if(DesignTimeUtils.IsInRuntimeMode(this))
			{
				this.groupBox.Text = Language.GetInterfaceString("UserList");
				this.bDelete.Text = Language.GetInterfaceString("Delete");
				LoadUserList();
			}
		}

		/// <summary>
		/// Appends one item per row to whatever the list already holds, so callers that refill it
		/// must clear it first, as Reload does. A stored active byte of 1 gives true, and any other
		/// value gives false. Each item shows the name and keeps its User in Tag. Items are added
		/// in a single AddRange after the connection has been disposed.
		/// </summary>
		protected void LoadUserList()
		{
			List<ListViewItem> users = new List<ListViewItem>();
			using(FbConnection connection = Db.UserDataConnection)
			{
				FbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT \"id\", \"name\", \"active\" FROM \"User\" ORDER BY \"name\"";
				using(FbDataReader reader = command.ExecuteReader())
					while(reader.Read())
					{
						User user = new User(reader.GetGuid(0), reader.GetString(1), reader.GetByte(2) == 1);
						ListViewItem item = new ListViewItem{Text = user.Name, Tag = user};
						users.Add(item);
					}
			}
			this.userList.Items.AddRange(users.ToArray());
		}

		public User Selected
		{
			get
			{
				// MultiSelect is off, so there is at most one selected item; the property returns
				// null when nothing is selected.
				if(this.userList.SelectedItems.Count > 0)
					return (User)this.userList.SelectedItems[0].Tag;
				return null;
			}
		}

		/// <summary>
		/// Guid.Empty means no user is selected again after the reload.
		/// </summary>
		public void Reload() { this.Reload(Guid.Empty); }
		public void Reload(Guid selected)
		{
			// The finally block resumes layout and painting even if the query throws. The list is
			// still cleared in that case.
			try
			{
				this.userList.BeginUpdate();
				this.userList.SuspendLayout();
				this.userList.Items.Clear();
				this.LoadUserList();
			}
			finally
			{
				this.userList.ResumeLayout();
				this.userList.EndUpdate();
			}
			// Setting Selected raises SelectedIndexChanged, which passes the reselected user on to
			// OnSelectionChanged subscribers.
			if(selected != Guid.Empty)
				for(int i = 0; i < this.userList.Items.Count; i++)
					if(((User)this.userList.Items[i].Tag).ID == selected)
					{
						this.userList.Items[i].Selected = true;
						break;
					}
		}

		protected event EventHandler m_onSelectionChanged;
		public event EventHandler OnSelectionChanged { add { m_onSelectionChanged += value; } remove { m_onSelectionChanged -= value; } }
		protected event EventHandler m_onDelete;
		public event EventHandler OnDelete { add { m_onDelete += value; } remove { m_onDelete -= value; } }

		private void userList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.userList.SelectedItems.Count > 0)
			{
				User user = ((User)(this.userList.SelectedItems[0].Tag));
				// Delete is enabled only for users other than User.ADMINID, so the admin account
				// cannot be removed from this list.
				this.bDelete.Enabled = user.ID != User.ADMINID;
			}
			else
				this.bDelete.Enabled = false;

			if(this.m_onSelectionChanged != null)
				this.m_onSelectionChanged(this, new EventArgs());
		}

		private void bDelete_Click(object sender, System.EventArgs e)
		{
			// The database row is deleted first, so if User.Delete throws, the item stays in the
			// list. The handler relies on Delete being enabled only while an item is selected.
			User.Delete(((User)userList.SelectedItems[0].Tag).ID);
			this.userList.SelectedItems[0].Remove();
			if(this.m_onDelete != null)
				this.m_onDelete(this, new EventArgs());
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.bDelete = new System.Windows.Forms.Button();
			this.userList = new System.Windows.Forms.ListView();
			System.Windows.Forms.ColumnHeader columnHeader = new System.Windows.Forms.ColumnHeader();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnHeader
			// 
			columnHeader.Width = 600;
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.bDelete);
			this.groupBox.Controls.Add(this.userList);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(395, 437);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "groupBox";
			// 
			// bDelete
			// 
			this.bDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bDelete.Enabled = false;
			this.bDelete.Location = new System.Drawing.Point(314, 408);
			this.bDelete.Name = "bDelete";
			this.bDelete.Size = new System.Drawing.Size(75, 23);
			this.bDelete.TabIndex = 1;
			this.bDelete.Text = "bDelete";
			this.bDelete.UseVisualStyleBackColor = true;
			this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
			// 
			// userList
			// 
			this.userList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.userList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader});
			this.userList.FullRowSelect = true;
			this.userList.GridLines = true;
			this.userList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.userList.HideSelection = false;
			this.userList.Location = new System.Drawing.Point(6, 19);
			this.userList.MultiSelect = false;
			this.userList.Name = "userList";
			this.userList.Size = new System.Drawing.Size(383, 383);
			this.userList.TabIndex = 0;
			this.userList.UseCompatibleStateImageBehavior = false;
			this.userList.View = System.Windows.Forms.View.Details;
			// 
			// UserListControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.groupBox);
			this.Name = "UserListControl";
			this.Size = new System.Drawing.Size(395, 437);
			this.Load += new System.EventHandler(this.UserListControl_Load);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}


	/// <summary>
	/// Summary description for UserManagerForm.
	/// </summary>
	public class UserManagerForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button bClose;
		private UserListControl userListControl;
		private System.Windows.Forms.GroupBox groupBox1;
		private UserEditor userEditor;

		public UserManagerForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			this.BackColor = Parameters.BackColor;
			this.Text = Language.GetInterfaceString("UserManagerForm");
			this.bClose.Text = Language.GetInterfaceString("btnClose");

			// These handlers make the form the only link between the list and the editor.
			this.userListControl.OnSelectionChanged += new EventHandler(userListControl_OnSelectionChanged);
			this.userListControl.OnDelete += new EventHandler(userListControl_OnDelete);
			this.userEditor.OnCreate += new EventHandler(userEditor_OnCreate);
			this.userEditor.OnSave += new EventHandler(userEditor_OnSave);
		}

		private void userListControl_OnSelectionChanged(object sender, EventArgs e)
		{
			// A null selection clears the editor and disables its buttons through the User setter.
			this.userEditor.User = this.userListControl.Selected;
		}

		private void userListControl_OnDelete(object sender, EventArgs e)
		{
			// The deleted user may still be loaded in the editor, so it is cleared.
			this.userEditor.User = null;
		}

		private void userEditor_OnCreate(object sender, EventArgs e)
		{
			try
			{
				// On success the editor is cleared and the list reloads with nothing selected. On
				// failure the entered values stay in the editor so the user can correct them.
				User.Create(this.userEditor.Login, this.userEditor.Password, this.userEditor.Active);
				this.userEditor.User = null;
				this.userListControl.Reload();
			}
			catch (Exception ex)
			{
				// only a taken name (the unique "name" key) is an existing user
				MessageBox.Show(ex is FbException && ((FbException)ex).ErrorCode == 335544665 ? Language.GetInterfaceString("UserManagerForm_UserExist") : ex.Message,
					Language.GetInterfaceString("UserManagerForm"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void userEditor_OnSave(object sender, EventArgs e)
		{
			// The database is updated first. The cached User then gets the new name and active
			// state. The reload reselects the same ID, which raises a selection change and reloads
			// the editor from the fresh list item, clearing the password field again.
			User.Update(this.userEditor.User.ID, this.userEditor.Login, this.userEditor.Password, this.userEditor.Active);
			this.userEditor.User.Name = this.userEditor.Login;
			this.userEditor.User.IsActive = this.userEditor.Active;
			this.userListControl.Reload(this.userEditor.User.ID);
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserManagerForm));
			this.bClose = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.userEditor = new nordara.Mivolor.UserEditor();
			this.userListControl = new nordara.Mivolor.UserListControl();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// bClose
			// 
			this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bClose.Location = new System.Drawing.Point(722, 449);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 2;
			this.bClose.Text = "bClose";
			this.bClose.UseVisualStyleBackColor = true;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.userEditor);
			this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBox1.Location = new System.Drawing.Point(413, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 269);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			// 
			// userEditor
			// 
			this.userEditor.BackColor = System.Drawing.Color.Transparent;
			this.userEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userEditor.Location = new System.Drawing.Point(3, 16);
			this.userEditor.Name = "userEditor";
			this.userEditor.Size = new System.Drawing.Size(378, 250);
			this.userEditor.TabIndex = 0;
			this.userEditor.User = null;
			// 
			// userListControl
			// 
			this.userListControl.BackColor = System.Drawing.Color.Transparent;
			this.userListControl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.userListControl.Location = new System.Drawing.Point(12, 12);
			this.userListControl.Name = "userListControl";
			this.userListControl.Size = new System.Drawing.Size(395, 460);
			this.userListControl.TabIndex = 3;
			// 
			// UserManagerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
			this.ClientSize = new System.Drawing.Size(809, 484);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.userListControl);
			this.Controls.Add(this.bClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "UserManagerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UserManagerForm";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}


	public class UserRegistryForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private RegistryControl registryControl1;

		/// <summary>
		/// These four properties only forward to registryControl1; the form keeps no copies of
		/// these values.
		/// </summary>
		public string UserName
		{
			get { return this.registryControl1.UserName; }
			set { this.registryControl1.UserName = value; }
		}
		public string UserEmail
		{
			get { return this.registryControl1.UserEMail; }
			set { this.registryControl1.UserEMail = value; }
		}
		public string UserPhone
		{
			get { return this.registryControl1.UserPhone; }
			set { this.registryControl1.UserPhone = value; }
		}
		public string UserCity
		{
			get { return this.registryControl1.UserCity; }
			set { this.registryControl1.UserCity = value; }
		}

		public UserRegistryForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			this.BackColor = Parameters.BackColor;
			this.Text = Language.GetInterfaceString("UserRegistryForm");
			// The three option boxes start checked here, which overrides the unchecked values set
			// in InitializeComponent.
			this.registryControl1.UserName = String.Empty;
			this.registryControl1.IsRegisterCyvotroSites = true;
			this.registryControl1.IsReceiveNews = true;
			this.registryControl1.IsLicenceAgreed = true;

			// Escape triggers the control's own cancel button.
			this.CancelButton = registryControl1.bCancel;
			this.registryControl1.OnExecuteRegistry += new EventHandler(registryControl1_OnExecuteRegistry);
		}

		/// <summary>
		/// Sends the serial, the current user's ID and the form fields as query values and reads
		/// the first line of the response. "OK" and "3" count as success, and "3" also shows the
		/// name-exists notice. On success the contact details are saved locally and the dialog
		/// closes with OK. Any other status is shown to the user together with the server's text.
		/// </summary>
		private void registryControl1_OnExecuteRegistry(object sender, EventArgs e)
		{
			System.Net.WebClient webClient = new System.Net.WebClient();
			System.Collections.Specialized.NameValueCollection requestData = new System.Collections.Specialized.NameValueCollection();
			requestData["SN"] = Device.Instance.GetSerial();
			requestData["userID"] = User.Current.ID.ToString();
			requestData["userName"] = this.registryControl1.UserName;
			requestData["email"] = this.registryControl1.UserEMail;
			requestData["phone"] = this.registryControl1.UserPhone;
			requestData["city"] = this.registryControl1.UserCity;
			requestData["pass"] = this.registryControl1.Password;
			requestData["isRegistryCyvotroProjects"] = this.registryControl1.IsRegisterCyvotroSites ? "1" : "0";
			requestData["isReceiveNews"] = this.registryControl1.IsReceiveNews ? "1" : "0";

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// Each pair starts with '&' because it is appended after the action parameter that
			// already follows '?'. For example, userName "Ann Lee" becomes "&userName=Ann%20Lee".
			builder.AppendFormat("&{0}={1}", "SN", EscapeQueryValue(requestData["SN"]));
			builder.AppendFormat("&{0}={1}", "userID", EscapeQueryValue(requestData["userID"]));
			builder.AppendFormat("&{0}={1}", "userName", EscapeQueryValue(requestData["userName"]));
			builder.AppendFormat("&{0}={1}", "email", EscapeQueryValue(requestData["email"]));
			builder.AppendFormat("&{0}={1}", "phone", EscapeQueryValue(requestData["phone"]));
			builder.AppendFormat("&{0}={1}", "city", EscapeQueryValue(requestData["city"]));
			builder.AppendFormat("&{0}={1}", "pass", EscapeQueryValue(requestData["pass"]));
			builder.AppendFormat("&{0}={1}", "isRegistryCyvotroProjects", EscapeQueryValue(requestData["isRegistryCyvotroProjects"]));
			builder.AppendFormat("&{0}={1}", "isReceiveNews", EscapeQueryValue(requestData["isReceiveNews"]));

			System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create("http://registration.example/appentry/entry.aspx?action=userRegistry" + builder.ToString());
			System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)request.GetResponse();
			System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream());
			string status = reader.ReadLine().Trim();
			resp.Close();
			if(status == "OK" || status == "3")
			{
				if(status == "3")
					MessageBox.Show(Language.GetInterfaceString("Registry_UserNameAlreadyExists"));
				// Update user info
				string registeredEmail = String.Empty;
				// Its boolean result decides between updating the existing UserInfo row and
				// inserting a new one.
				bool updateUserInfo = User.Current.GetRegistryInfo(ref registeredEmail);
				using(FbConnection connection = Db.UserDataConnection)
				{
					FbCommand command = connection.CreateCommand();
					command.CommandText = updateUserInfo ? "UPDATE \"UserInfo\" SET \"email\"=@email, \"phone\"=@phone, \"city\"=@city, \"updateTime\"=@dt WHERE \"userID\"=@userID" :
						"INSERT INTO \"UserInfo\" (\"userID\", \"email\", \"phone\", \"city\", \"updateTime\") VALUES (@userID, @email, @phone, @city, @dt)";
					command.Parameters.AddWithValue("@userID", User.Current.ID);
					command.Parameters.AddWithValue("@email", this.registryControl1.UserEMail);
					command.Parameters.AddWithValue("@phone", this.registryControl1.UserPhone);
					command.Parameters.AddWithValue("@city", this.registryControl1.UserCity);
					// The update time is stored in local time, not UTC.
					command.Parameters.AddWithValue("@dt", DateTime.Now);
					command.ExecuteNonQuery();
				}

				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
				MessageBox.Show(Language.GetInterfaceString("RegistryRequestFailed") + "\r\nServer responce:\r\n" + status);
		}

		/// <summary>
		/// A null value becomes an empty string. Anything else is percent-encoded, so '&amp;', '='
		/// and spaces cannot split or corrupt the query.
		/// </summary>
		private static string EscapeQueryValue(string value)
		{
			return value == null ? String.Empty : Uri.EscapeDataString(value);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserRegistryForm));
			this.registryControl1 = new nordara.RegistryControl();
			this.SuspendLayout();
			// 
			// registryControl1
			// 
			this.registryControl1.BackColor = System.Drawing.Color.Transparent;
			this.registryControl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.registryControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.registryControl1.IsLicenceAgreed = false;
			this.registryControl1.IsReceiveNews = false;
			this.registryControl1.IsRegisterCyvotroSites = false;
			this.registryControl1.Location = new System.Drawing.Point(0, 0);
			this.registryControl1.Name = "registryControl1";
			this.registryControl1.Size = new System.Drawing.Size(596, 367);
			this.registryControl1.TabIndex = 0;
			this.registryControl1.UserCity = "";
			this.registryControl1.UserEMail = "";
			this.registryControl1.UserName = "";
			this.registryControl1.UserPhone = "";
			// 
			// UserRegistryForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(220)))), ((int)(((byte)(251)))));
			this.ClientSize = new System.Drawing.Size(596, 367);
			this.Controls.Add(this.registryControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "UserRegistryForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UserRegistryForm";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
