using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using EvroRix.Localization;
using iolib;
using nordara.Mivolor;
using nordara.Sorters;

namespace nordara
{
    /// <summary>
    /// The main window: the patient list (search, new, delete, export, import, history) and the
    /// menus that open the user frequencies, the users, the deleted patients and the licence.
    /// The right-hand panel (pTherapy) holds the therapy list of the selected patient, the notes,
    /// Start and Stop of the session on the connected device and the electrode indicator.
    /// </summary>
    public partial class MainForm : Form
    {
        List<Patient> m_Patients = new List<Patient>();

        /// <summary>
        /// The patient whose therapy list is shown.
        /// </summary>
        Patient m_TherapyPatient;

        /// <summary>
        /// On a frequency generator, the frequencies of the running session not yet started; null
        /// when no session runs.
        /// </summary>
        Queue<Freq> m_Run;

        /// <summary>
        /// The electrode images, read once (each resource read makes a new bitmap).
        /// </summary>
        readonly System.Drawing.Image m_ElectrodeNotConnected = Properties.Resources.electrode_not_connected;
        readonly System.Drawing.Image m_ElectrodeShortCircuit = Properties.Resources.electrode_short_circuit;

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

            // Plasma and Personal devices run their task list themselves and report no electrode;
            // a frequency generator is polled for the electrode and the end of each frequency.
            this.pbElectrode.Visible = this.tmStatus.Enabled = !IsTaskDevice;
            UpdateTherapyButtons();
        }

        private static bool IsTaskDevice
        {
            get
            {
                return Device.Instance.Description.Type == DeviceDescription.InterfaceType.BinaryPlazma ||
                    Device.Instance.Description.Type == DeviceDescription.InterfaceType.BinaryPersonal;
            }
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
            this.chFreqName.Text = Language.GetInterfaceString("lFreqName");
            this.chFreqTime.Text = Language.GetInterfaceString("FreqTime");
            this.chFreqGroup.Text = Language.GetInterfaceString("lFreqGroup");
            this.bAddFreq.Text = Language.GetInterfaceString("FreqChoiceForm");
            this.bEditFreq.Text = Language.GetInterfaceString("FreqInfoGroupBox");
            this.bAddCustomFreq.Text = Language.GetInterfaceString("NewUserFreq");
            this.bRemoveFreq.Text = Language.GetInterfaceString("DeleteFreq");
            this.lNotes.Text = Language.GetInterfaceString("AdditionData");
            this.bStop.Text = Language.GetInterfaceString("btnCancel");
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

        /// <summary>
        /// Selecting another patient shows the frequencies of their last session on this device
        /// type; a running list stays shown.
        /// </summary>
        private void lvPatients_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            Patient p = this.SelectedPatient;
            if (m_Run == null && p != null && (m_TherapyPatient == null || m_TherapyPatient.ID != p.ID))
            {
                m_TherapyPatient = p;
                Appointment last = Appointment.GetLast(Device.Instance.Description.Type, p.ID);
                FillTherapy(last != null ? last.TherapyList : new List<Freq>());
            }
            UpdateTherapyButtons();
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
                // OK with an appointment selected repeats that session.
                if (frm.ShowDialog(this) == DialogResult.OK && frm.SelectedAppointment != null && m_Run == null)
                    FillTherapy(frm.SelectedAppointment.TherapyList);
            }
        }

        #region Therapy

        /// <summary>
        /// The therapy list in its shown order.
        /// </summary>
        private List<Freq> TherapyList
        {
            get { return this.lvTherapy.Items.Cast<ListViewItem>().Select(i => (Freq)i.Tag).ToList(); }
        }

        private void FillTherapy(IEnumerable<Freq> list)
        {
            this.lvTherapy.BeginUpdate();
            this.lvTherapy.Items.Clear();
            var userFreqs = UserFreq.GetList().ToDictionary(x => x.Id, x => x.Name);
            this.lvTherapy.Items.AddRange(list.Select(f => TherapyItem(f, userFreqs)).ToArray());
            this.lvTherapy.EndUpdate();
            UpdateTherapyButtons();
        }

        /// <summary>
        /// A row: the name (a user frequency's own name, a custom range's name, else the localized
        /// one), the time and the group.
        /// </summary>
        private static ListViewItem TherapyItem(Freq f, Dictionary<Guid, string> userFreqs)
        {
            string name = userFreqs.ContainsKey(f.ID) ? userFreqs[f.ID] :
                !String.IsNullOrEmpty(f.Name_Internal) && !Freq.Cache.ContainsKey(f.ID) ? f.Name_Internal : f.Name;
            var item = new ListViewItem(name) { Tag = f };
            item.SubItems.Add(f.Time.ToString());
            item.SubItems.Add(new FreqGroup { ID = f.GroupId }.Name);
            return item;
        }

        private void AddTherapy(Freq f)
        {
            this.lvTherapy.Items.Add(TherapyItem(f, new Dictionary<Guid, string>())).Selected = true;
            UpdateTherapyButtons();
        }

        private void UpdateTherapyButtons()
        {
            bool running = m_Run != null;
            bool selected = this.lvTherapy.SelectedItems.Count == 1;
            this.bAddFreq.Enabled = this.bAddCustomFreq.Enabled = !running;
            this.bEditFreq.Enabled = this.bRemoveFreq.Enabled = !running && selected;
            this.bStart.Enabled = !running && this.SelectedPatient != null && this.lvTherapy.Items.Count > 0;
        }

        private void lvTherapy_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTherapyButtons();
        }

        private void lvTherapy_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (m_Run != null)
                return;
            if (e.Column == 0)
                this.lvTherapy.ListViewItemSorter = new FreqNameSorter();
            else if (e.Column == 1)
                this.lvTherapy.ListViewItemSorter = new FreqTimeSorter();
            else
                this.lvTherapy.ListViewItemSorter = new FreqGroupSorter();
        }

        private void bAddFreq_Click(object sender, EventArgs e)
        {
            using (FreqChoiceForm frm = new FreqChoiceForm())
            {
                if (frm.ShowDialog(this) == DialogResult.OK && frm.SelectedFreq != null)
                    AddTherapy(frm.SelectedFreq);
            }
        }

        /// <summary>
        /// FreqChoiceForm opens on the row's frequency and may return another instance.
        /// </summary>
        private void bEditFreq_Click(object sender, EventArgs e)
        {
            if (m_Run != null || this.lvTherapy.SelectedItems.Count != 1)
                return;
            ListViewItem item = this.lvTherapy.SelectedItems[0];
            using (FreqChoiceForm frm = new FreqChoiceForm { SelectedFreq = (Freq)item.Tag })
            {
                if (frm.ShowDialog(this) != DialogResult.OK || frm.SelectedFreq == null)
                    return;
                int index = item.Index;
                this.lvTherapy.Items.RemoveAt(index);
                this.lvTherapy.Items.Insert(index, TherapyItem(frm.SelectedFreq, new Dictionary<Guid, string>())).Selected = true;
            }
        }

        /// <summary>
        /// A custom range comes with time 0; its time is set by editing the row.
        /// </summary>
        private void bAddCustomFreq_Click(object sender, EventArgs e)
        {
            using (FreqEditForm frm = new FreqEditForm())
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                    AddTherapy(frm.Freq);
            }
        }

        private void bRemoveFreq_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.lvTherapy.SelectedItems)
                item.Remove();
            UpdateTherapyButtons();
        }

        /// <summary>
        /// Runs the list on the device and stores the session in the device type's table. A
        /// frequency generator gets one frequency after another (the status timer starts the next
        /// when the device reports the last one ended); plasma and Personal devices get the whole
        /// list as tasks, distance 2 * type + 2.
        /// </summary>
        private void bStart_Click(object sender, EventArgs e)
        {
            Patient p = this.SelectedPatient;
            List<Freq> list = this.TherapyList;
            if (p == null || list.Count == 0 || m_Run != null)
                return;

            ICyvotroDevice device = Device.Instance;
            if (IsTaskDevice)
            {
                device.ClearPlazmaTaskList();
                foreach (Freq f in list)
                    device.SetPlazmaTask(f.Start, f.End, (short)f.Time, (byte)(2 * f.Type + 2), f.Name);
                device.TogglePlazmaWork(true);
            }
            else
            {
                m_Run = new Queue<Freq>(list);
                StartNextFreq();
            }

            if (Appointment.Create(device.Description.Type, p.ID, DateTime.Now, this.tbNotes.Text, list.ToArray()) == null)
                MessageBox.Show(this, Language.GetInterfaceString("WrongData"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            UpdateTherapyButtons();
        }

        /// <summary>
        /// Starts the next frequency of the run and selects its row; ends the run after the last.
        /// </summary>
        private void StartNextFreq()
        {
            if (m_Run.Count == 0)
            {
                m_Run = null;
                UpdateTherapyButtons();
                return;
            }
            Freq f = m_Run.Dequeue();
            Device.Instance.FreqStart((byte)f.Type, f.Start, f.End, f.Time);
            foreach (ListViewItem item in this.lvTherapy.Items)
                item.Selected = item.Tag == f;
        }

        private void bStop_Click(object sender, EventArgs e)
        {
            if (IsTaskDevice)
            {
                Device.Instance.TogglePlazmaWork(false);
                return;
            }
            m_Run = null;
            Device.Instance.FreqStop();
            UpdateTherapyButtons();
        }

        /// <summary>
        /// Shows the electrode state of the frequency generator and moves the run on once the
        /// current frequency has ended.
        /// </summary>
        private void tmStatus_Tick(object sender, EventArgs e)
        {
            if (!Device.Instance.IsConnected())
                return;
            DeviceStatus status = Device.Instance.GetStatus();
            this.pbElectrode.Image = !status.IsFreqConnected ? m_ElectrodeNotConnected :
                status.IsFreqShortCircuit ? m_ElectrodeShortCircuit : null;
            if (m_Run != null && !status.IsFreqRunning)
                StartNextFreq();
        }

        #endregion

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
