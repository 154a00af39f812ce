using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using EvroRix.Localization;
using nordara.Mivolor;

namespace nordara
{
    /// <summary>
    /// The main window: the patient list (search, new, delete, export, import, history) and the
    /// menus that open the user frequencies, the users, the deleted patients and the licence.
    /// The right-hand panel (pTherapy) is kept for the therapy list and session.
    /// </summary>
    public partial class MainForm : Form
    {
        List<Patient> m_Patients = new List<Patient>();

        public MainForm()
        {
            InitializeComponent();
            InitializeLanguageData();
            this.BackColor = Parameters.BackColor;

            // Users and deleted patients are the admin's; UserManagerForm itself protects the
            // admin account.
            bool isAdmin = User.Current != null && User.Current.IsAdmin;
            this.miUsers.Visible = isAdmin;
            this.miDeletedPatients.Visible = isAdmin;

            LoadPatients();
        }

        private void InitializeLanguageData()
        {
            this.Text = Language.GetInterfaceString("appCaption");
            this.miUserFreq.Text = Language.GetInterfaceString("UserFreqListManageForm");
            this.miUsers.Text = Language.GetInterfaceString("UserManagerForm");
            this.miDeletedPatients.Text = Language.GetInterfaceString("ClientManagerForm");
            this.miLicence.Text = Language.GetInterfaceString("LicenceCaption");
            this.lSearch.Text = Language.GetInterfaceString("Search");
            this.bNewPatient.Text = Language.GetInterfaceString("NewPatientForm");
            this.bDeletePatient.Text = Language.GetInterfaceString("Delete");
            this.bHistory.Text = Language.GetInterfaceString("History");
            this.bExit.Text = Language.GetInterfaceString("btnClose");
            this.chFio.Text = Language.GetInterfaceString("fio");
            this.chSex.Text = Language.GetInterfaceString("sex");
            this.chBornDate.Text = Language.GetInterfaceString("borndate");
        }

        /// <summary>
        /// The one selected patient, or null when none or several are selected.
        /// </summary>
        internal Patient SelectedPatient
        {
            get { return this.lvPatients.SelectedItems.Count == 1 ? this.lvPatients.SelectedItems[0].Tag as Patient : null; }
        }

        private void LoadPatients()
        {
            m_Patients = Patient.GetPatientList().Where(p => p != null).ToList();
            FillPatients();
        }

        /// <summary>
        /// Lists the patients whose name contains the search text, ignoring case.
        /// </summary>
        private void FillPatients()
        {
            string filter = this.tbSearch.Text.Trim().ToLower();
            var items = new List<ListViewItem>();
            foreach (Patient p in m_Patients.Where(p => p.Fio.ToLower().Contains(filter)))
            {
                var item = new ListViewItem(p.Fio) { Tag = p };
                item.SubItems.Add(p.Sex == Sex.Men ? Language.GetInterfaceString("sex_1") :
                    p.Sex == Sex.Women ? Language.GetInterfaceString("sex_2") : String.Empty);
                item.SubItems.Add(p.BornDate.ToShortDateString());
                items.Add(item);
            }
            this.lvPatients.BeginUpdate();
            this.lvPatients.Items.Clear();
            this.lvPatients.Items.AddRange(items.ToArray());
            this.lvPatients.EndUpdate();
            UpdateButtons();
        }

        private void SelectPatient(Guid id)
        {
            foreach (ListViewItem item in this.lvPatients.Items)
                item.Selected = ((Patient)item.Tag).ID == id;
        }

        private void UpdateButtons()
        {
            this.bDeletePatient.Enabled = this.lvPatients.SelectedItems.Count > 0;
            this.bHistory.Enabled = this.SelectedPatient != null;
        }

        /// <summary>
        /// Stores a patient from NewPatientForm with its weight class, height and blood group, and
        /// returns the new id.
        /// </summary>
        private static Guid StorePatient(Patient p)
        {
            Guid id = Patient.Create(p.Fio, p.Sex, p.BornDate, p.Address, p.Phone);
            using (FbConnection connection = Db.UserDataConnection)
            {
                FbCommand command = connection.CreateCommand();
                command.CommandText = "UPDATE \"patient\" SET \"weight\" = @weight, \"BLOOD\" = @blood, \"GROWTH\" = @growth WHERE \"id\" = @id";
                command.Parameters.AddWithValue("@weight", p.Weight);
                command.Parameters.AddWithValue("@blood", p.Blood);
                command.Parameters.AddWithValue("@growth", p.Growth);
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
            return id;
        }

        private bool Confirm(string text)
        {
            return MessageBox.Show(this, text, Language.GetInterfaceString("msg_surequestioncapt"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            FillPatients();
        }

        private void lvPatients_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void bNewPatient_Click(object sender, EventArgs e)
        {
            using (NewPatientForm frm = new NewPatientForm())
            {
                if (frm.ShowDialog(this) != DialogResult.OK)
                    return;
                Guid id = StorePatient(frm.Patient);
                this.tbSearch.Text = String.Empty;
                LoadPatients();
                SelectPatient(id);
            }
        }

        /// <summary>
        /// Marks the selected patients deleted; ClientManagerForm restores or purges them.
        /// </summary>
        private void bDeletePatient_Click(object sender, EventArgs e)
        {
            if (this.lvPatients.SelectedItems.Count == 0 || !Confirm(Language.GetInterfaceString("msg_surequestion")))
                return;
            foreach (ListViewItem item in this.lvPatients.SelectedItems)
                Patient.Delete(((Patient)item.Tag).ID);
            LoadPatients();
        }

        private void bHistory_Click(object sender, EventArgs e)
        {
            Patient p = this.SelectedPatient;
            if (p == null)
                return;
            using (HistoryForm frm = new HistoryForm())
            {
                frm.SetPatient(p);
                frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Exports the selected patients, or all of them when none is selected.
        /// </summary>
        private void bExport_Click(object sender, EventArgs e)
        {
            if (this.sfdExport.ShowDialog(this) != DialogResult.OK)
                return;
            var ids = this.lvPatients.SelectedItems.Cast<ListViewItem>().Select(i => ((Patient)i.Tag).ID).ToList();
            Exchange.Export(this.sfdExport.FileName, ids);
        }

        /// <summary>
        /// Shows the names in the file and imports them all after confirmation.
        /// </summary>
        private void bImport_Click(object sender, EventArgs e)
        {
            if (this.ofdImport.ShowDialog(this) != DialogResult.OK)
                return;
            Dictionary<Guid, string> names = Exchange.GetImportList(this.ofdImport.FileName);
            if (!Confirm(String.Join(Environment.NewLine, names.Values) + Environment.NewLine + Environment.NewLine + Language.GetInterfaceString("msg_surequestion")))
                return;
            Exchange.Import(this.ofdImport.FileName);
            LoadPatients();
        }

        private void miUserFreq_Click(object sender, EventArgs e)
        {
            using (UserFreqListManageForm frm = new UserFreqListManageForm())
                frm.ShowDialog(this);
        }

        private void miUsers_Click(object sender, EventArgs e)
        {
            using (UserManagerForm frm = new UserManagerForm())
                frm.ShowDialog(this);
        }

        private void miDeletedPatients_Click(object sender, EventArgs e)
        {
            using (ClientManagerForm frm = new ClientManagerForm())
                frm.ShowDialog(this);
            LoadPatients();
        }

        private void miLicence_Click(object sender, EventArgs e)
        {
            Program.ShowLicenceForm(true);
        }

        private void bExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
