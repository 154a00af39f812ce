/*
 * Lets the user review client rows from the "patient" table of the user-data database, restore
 * rows flagged as deleted and delete rows outright. On load, the form fills the list with one item
 * per row and keeps each row's Guid id in the item's Tag. The Restore and Remove handlers read
 * that Tag, run an UPDATE or DELETE for that id, and then mirror the change in the list without
 * reloading it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvroRix.Localization;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public partial class ClientManagerForm : Form
	{
		public ClientManagerForm()
		{
			this.InitializeComponent();
			this.BackColor = Parameters.BackColor;
			this.ClientListView.SelectedIndexChanged += this.ClientListView_SelectedIndexChanged;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Captions are set here, replacing the designer's placeholder texts with localized
			// strings before the list is filled.
			this.Text = Language.GetInterfaceString("ClientManagerForm");
			this.listGroupBox.Text = Language.GetInterfaceString("ClientManagerForm_ClientList");
			this.bOK.Text = Language.GetInterfaceString("bOK");
			this.bRestore.Text = Language.GetInterfaceString("ClientManagerForm_Restore");
			this.bRemove.Text = Language.GetInterfaceString("ClientManagerForm_Remove");
			this.LoadClientList();
		}

		void ClientListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateControls();
		}

		private void UpdateControls()
		{
			// Both buttons are enabled only when at least one row is selected, so neither handler
			// acts on an empty selection.
			this.bRestore.Enabled = this.bRemove.Enabled = (this.ClientListView.SelectedItems.Count > 0);
		}

		private void LoadClientList()
		{
			List<ListViewItem> items = new List<ListViewItem>();

			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = "SELECT \"id\", \"fio\", \"sex\", \"borndate\", \"deleteflag\" FROM \"patient\"";
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Each row shows as "name (birth date)"; a deleteflag of 0 draws it black,
						// and any other value draws it red.
						items.Add(new ListViewItem
						{
							Text = string.Format("{0} ({1})", reader.GetString(1), reader.GetDateTime(3)),
							ForeColor = (reader.GetByte(4) == 0 ? Color.Black : Color.Red),
							Tag = reader.GetGuid(0)
						});
					}
				}
			}

			this.ClientListView.Items.AddRange(items.ToArray());
			this.UpdateControls();
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void bRestore_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.ClientListView.SelectedItems)
			{
				Guid id = (Guid)item.Tag;
				this.SetClientState(id, false);
				item.ForeColor = Color.Black;
			}
		}

		private void bRemove_Click(object sender, EventArgs e)
		{
			// Items are collected first and removed after the loop, so the selection being
			// enumerated does not change during it.
			List<ListViewItem> removedItems = new List<ListViewItem>();

			foreach (ListViewItem item in this.ClientListView.SelectedItems)
			{
				Guid id = (Guid)item.Tag;
				this.RemoveClient(id);
				removedItems.Add(item);
			}

			foreach (ListViewItem item in removedItems)
			{
				this.ClientListView.Items.Remove(item);
			}
		}

		private void SetClientState(Guid id, bool state)
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = "UPDATE \"patient\" SET \"deleteflag\"=@state WHERE \"id\"=@id";
				cmd.Parameters.AddWithValue("@id", id);
				// true is stored as 1 and false as 0; the Restore handler passes false to clear
				// the flag.
				cmd.Parameters.AddWithValue("@state", (state ? 1 : 0));
				cmd.ExecuteNonQuery();
			}
		}

		private void RemoveClient(Guid id)
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				// Deletes the row itself, so unlike a flagged client it cannot be restored from
				// this form.
				cmd.CommandText = "DELETE FROM \"patient\" WHERE \"id\"=@id";
				cmd.Parameters.AddWithValue("@id", id);
				cmd.ExecuteNonQuery();
			}
		}
	}
}
