/*
 * Shows a patient's session history. SetPatient fills the upper list with that patient's
 * appointments that have therapy rows. Selecting one fills the lower list with its frequencies,
 * and the delete button removes the selected appointment's therapy rows. The selected Appointment
 * is kept in SelectedAppointment between the selection handler and the delete handler. The therapy
 * table and the signal-type text both depend on the connected device's interface type, and a logo
 * is painted into the background below the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using EvroRix.Localization;

namespace nordara
{
    public partial class HistoryForm : Form
    {
        Patient m_Patient;

        /// <summary>
        /// Set by appointmentList_SelectedIndexChanged; null when nothing is selected.
        /// </summary>
        internal Appointment SelectedAppointment { get; set; }

        public HistoryForm()
        {
            InitializeComponent();
            InitializeLanguageData();
            this.BackColor = Parameters.BackColor;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            Size logoSize = nordara.Properties.Resources.logo.Size;
            // The logo is scaled to a square as wide as bOK and right-aligned with it, and its top
            // is placed so that the gap below it equals bOK's gap from the top. With the designer
            // sizes (client 784×462, bOK at 654,17, width 118), the rectangle starts at 654,327
            // with side 118, which leaves 17 pixels at the bottom.
            Size targetLogoSize = new Size(this.bOK.Width, this.bOK.Width);
            Point targetLogoOffset = new Point(this.bOK.Right - targetLogoSize.Width, this.ClientRectangle.Height - this.bOK.Top - targetLogoSize.Height);
            Rectangle targetLogoRect = new Rectangle(targetLogoOffset, targetLogoSize);
            Rectangle srcLogoRect = new Rectangle(new Point(), logoSize);
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(nordara.Properties.Resources.logo, targetLogoRect, srcLogoRect, System.Drawing.GraphicsUnit.Pixel);
        }

        private void InitializeLanguageData()
        {
            this.Text = Language.GetInterfaceString("History");
            this.appointmentGroupBox.Text = Language.GetInterfaceString("appointmentGroupBox");
            this.freqsGroupBox.Text = Language.GetInterfaceString("freqsGroupBox");
            this.bOK.Text = Language.GetInterfaceString("bOK");
            this.bDeleteAppointment.Text = Language.GetInterfaceString("DeleteAppointment");
            this.bDeleteFreq.Text = Language.GetInterfaceString("DeleteFreq"); 
        }

        public void SetPatient(Patient p)
        {
            m_Patient = p;
            if (m_Patient!=null)
            {
                List<ListViewItem> items = new List<ListViewItem>();

                // The therapy table depends on the device type, by the mapping bDeleteAppointment_Click
                // and the session's Appointment.Create and GetLast share.
                var tableName = Appointment.TherapyTable(iolib.Device.Instance.Description.Type);

                // Each appointment costs one count query on its own connection; appointments with
                // no rows in the therapy table are left out of the list.
                foreach (Appointment app in Appointment.GetList(m_Patient.ID))
                {
                    using (FbConnection conn = Db.UserDataConnection)
                    {
                        FbCommand comm = conn.CreateCommand();
                        comm.CommandText = @"SELECT count(*) FROM """ + tableName + @""" WHERE ""appID""=@appId";
                        comm.Parameters.AddWithValue("@appId", app.ID);
                        if (Convert.ToInt32(comm.ExecuteScalar()) <= 0)
                            continue;
                    }

                    ListViewItem itm = new ListViewItem
                    {
                        Tag = app,
                        Text = String.Format("{0} {1}", app.Date.ToShortDateString(), app.Date.ToLongTimeString()),
                    };
                    items.Add(itm);
                }
                try
                {
                    // BeginUpdate and EndUpdate are paired through try/finally so the list resumes
                    // painting even if AddRange throws.
                    this.appointmentList.BeginUpdate();
                    this.appointmentList.SuspendLayout();                    
                    this.appointmentList.Items.Clear();
                    this.appointmentList.Items.AddRange(items.ToArray());
                }
                finally
                {
                    this.appointmentList.ResumeLayout();
                    this.appointmentList.EndUpdate();
                }
            }
            else
            {
                // With no patient, both lists are emptied and the database is not touched.
                this.appointmentList.Items.Clear();
                this.freqsList.Items.Clear();
            }
        }

        private void appointmentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.appointmentList.SelectedItems.Count > 0)
            {
                this.SelectedAppointment = (Appointment)this.appointmentList.SelectedItems[0].Tag;

                // Custom user frequencies keyed by Id, so their name can take the place of the
                // Freq's own; ToDictionary throws if two entries share an Id.
                var customDict = UserFreq.GetList().ToDictionary(x => x.Id, x => x);

                List<ListViewItem> items = new List<ListViewItem>();
                for (int i = 0; i < this.SelectedAppointment.TherapyList.Count; ++i)
                {
                    Freq f = this.SelectedAppointment.TherapyList[i];
                    var itm = new ListViewItem();
                    itm.Tag = f;
                    itm.Text = f.Start.ToString();
                    itm.SubItems.Add(f.End.ToString());
                    itm.SubItems.Add(this.GetTherapyTypeString(f));
                    itm.SubItems.Add(f.Time.ToString());
                    // Columns in order: start, end, signal type, time, name.
                    itm.SubItems.Add(customDict.ContainsKey(f.ID) ? customDict[f.ID].Name : f.Name);
                    items.Add(itm);
                }
                try
                {
                    this.freqsList.BeginUpdate();
                    this.freqsList.SuspendLayout();                    
                    this.freqsList.Items.Clear();
                    this.freqsList.Items.AddRange(items.ToArray());
                }
                finally
                {
                    this.freqsList.ResumeLayout();
                    this.freqsList.EndUpdate();
                }
                this.bDeleteAppointment.Enabled = true;
            }
            else
            {
                // Clearing the selection also disables both delete buttons, so neither can act on
                // a stale SelectedAppointment.
                this.SelectedAppointment = null;
                this.freqsList.Items.Clear();
                this.bDeleteAppointment.Enabled = false;
                this.bDeleteFreq.Enabled = false;
            }
        }

        private string GetTherapyTypeString(Freq freq)
        {
            // On BinaryPlazma devices the type is shown as a number: 0 gives 2, 1 gives 4 and 2
            // gives 6.
            if (iolib.Device.Instance.Description.Type == iolib.DeviceDescription.InterfaceType.BinaryPlazma)
                return ((freq.Type * 2) + 2).ToString();

            // On other devices, types 0 to 2 map to localised names and any other value shows
            // "Unknown".
            if (freq.Type == 0)
                return Language.GetInterfaceString("SignalType_01");
            if (freq.Type == 1)
                return Language.GetInterfaceString("SignalType_02");
            if (freq.Type == 2)
                return Language.GetInterfaceString("SignalType_03");
            return "Unknown";
        }

        private void freqsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.bDeleteFreq.Enabled = this.freqsList.SelectedItems.Count > 0;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void bDeleteAppointment_Click(object sender, EventArgs e)
        {
            // SelectedAppointment is read below, so nothing is done without a selected row.
            if (this.appointmentList.SelectedItems.Count <= 0)
                return;

            var tableName = Appointment.TherapyTable(iolib.Device.Instance.Description.Type);

            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand comm = conn.CreateCommand();
                // Only the appointment's therapy rows are deleted, in the table chosen by device
                // type; because SetPatient skips appointments with no such rows, the appointment
                // no longer appears on the next load.
                comm.CommandText = @"DELETE FROM """ + tableName + @""" WHERE ""appID""=@id";
                comm.Parameters.AddWithValue("@id", this.SelectedAppointment.ID);
                comm.ExecuteNonQuery();
            }
            // The row is removed from the list locally instead of reloading it.
            this.appointmentList.SelectedItems[0].Remove();
        }
    }
}
