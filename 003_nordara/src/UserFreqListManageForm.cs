/*
 * Lets the user view, add, delete and edit user frequency entries, each holding a name and integer
 * start and end values. The list view is filled from UserFreq.GetList when the form loads, and
 * each list item keeps its UserFreq object in Tag, which the other handlers cast back to read or
 * change it. Selecting an item copies its fields into the text boxes and enables Delete and Save.
 * Save parses the boxes, writes the values to the selected entry, calls Update and refreshes the
 * item's text.
 */
using EvroRix.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace nordara
{
	public partial class UserFreqListManageForm : Form
	{
		#region Constructor

		public UserFreqListManageForm()
		{
			InitializeComponent();
			// Replaces the colour set by the designer with the one from Parameters.
			this.BackColor = Parameters.BackColor;
			this.Text = Language.GetInterfaceString("UserFreqListManageForm");
			this.gbUserFreqList.Text = Language.GetInterfaceString("gbUserFreqList");
			this.bAddUserFreq.Text = Language.GetInterfaceString("bCreate");
			this.bRemoveUserFreq.Text = Language.GetInterfaceString("Delete");
			this.gbSelectedUserFreq.Text = Language.GetInterfaceString("gbSelectedUserFreq");
			this.lName.Text = Language.GetInterfaceString("lFreqName");
			this.lStart.Text = Language.GetInterfaceString("FreqStart");
			this.lEnd.Text = Language.GetInterfaceString("FreqEnd");
			this.bSave.Text = Language.GetInterfaceString("bSave");
			this.bClose.Text = Language.GetInterfaceString("btnClose");
		}

		#endregion Constructor

		#region Visual Component Event Handlers

		private void bClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion Visual Component Event Handlers

		#region Override Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			foreach(UserFreq uf in UserFreq.GetList())
			{
				this.UserFreqListView.Items.Add(new ListViewItem()
				{
					Tag = uf,
					Text = uf.Name
				});
			}
		}

		#endregion Override Methods

		#region Component Event Handlers

		private void bAddUserFreq_Click(object sender, EventArgs e)
		{
			// A new entry gets a fresh Guid, a localized default name, and start and end of 0.
			UserFreq newFreq = UserFreq.Create(Guid.NewGuid(), Language.GetInterfaceString("NewUserFreq"), 0, 0);
			ListViewItem newLvi = this.UserFreqListView.Items.Add(new ListViewItem()
				{
					Tag = newFreq,
					Text = newFreq.Name
				});
			// Selecting the new item raises SelectedIndexChanged, which loads its fields into the
			// text boxes.
			this.UserFreqListView.SelectedItems.Clear();
			newLvi.Selected = true;
			this.UserFreqListView.EnsureVisible(newLvi.Index);
		}

		private void bRemoveUserFreq_Click(object sender, EventArgs e)
		{
			if(this.UserFreqListView.SelectedItems.Count <= 0) return;

			if(MessageBox.Show(Language.GetInterfaceString("msg_surequestion"), Language.GetInterfaceString("msg_surequestioncapt"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			// With MultiSelect off, at most one item is selected, so index 0 is the selected
			// entry.
			UserFreq.Remove(((UserFreq)this.UserFreqListView.SelectedItems[0].Tag).Id);
			this.UserFreqListView.Items.Remove(this.UserFreqListView.SelectedItems[0]);
		}

		private void UserFreqListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The boxes are cleared before the selection check, so they stay empty when nothing is
			// selected.
			bRemoveUserFreq.Enabled = this.UserFreqListView.SelectedItems.Count > 0;
			bSave.Enabled = this.UserFreqListView.SelectedItems.Count > 0;
			tbFreqName.Text = string.Empty;
			tbFreqStart.Text = string.Empty;
			tbFreqEnd.Text = string.Empty;

			if (this.UserFreqListView.SelectedItems.Count <= 0)
				return;

			UserFreq selectedFreq = (UserFreq)this.UserFreqListView.SelectedItems[0].Tag;
			tbFreqName.Text = selectedFreq.Name;
			tbFreqStart.Text = selectedFreq.Start.ToString();
			tbFreqEnd.Text = selectedFreq.End.ToString();
		}

		private void bSave_Click(object sender, EventArgs e)
		{
			if (this.UserFreqListView.SelectedItems.Count <= 0)
				return;

			int start, end;
			// Both boxes must parse as Int32; for example "12.5" or an empty box shows the error
			// and leaves the entry unchanged.
			if (!Int32.TryParse(tbFreqStart.Text, out start) || !Int32.TryParse(tbFreqEnd.Text, out end))
			{
				MessageBox.Show(Language.GetInterfaceString("WrongData"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			UserFreq selectedFreq = (UserFreq)this.UserFreqListView.SelectedItems[0].Tag;
			selectedFreq.Name = this.tbFreqName.Text;
			selectedFreq.Start = start;
			selectedFreq.End = end;
			selectedFreq.Update();
			// Refreshes the item's text so a renamed entry shows its new name in the list.
			this.UserFreqListView.SelectedItems[0].Text = selectedFreq.Name;
		}

		#endregion Component Event Handlers
	}
}
