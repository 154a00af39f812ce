/*
 * Drives the main window through therapy sessions against a StandIn device, then checks what
 * reached the device through the StandIn's log and what the History window shows. Each test calls
 * Connect first, which points DEVICE_STANDIN_DIR at the StandIn's directory and requires
 * InitializeDevice to succeed. It then calls ShowMainWithPatient, which selects, or first creates,
 * a patient whose name starts with the per-test tag. AddFreqs and History script modal forms by
 * registering a Ui.When handler before clicking the button that opens each form. Dispose closes
 * the device and deletes the tagged rows child tables first, then fails the test if Ui.Error was
 * set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using iolib;
using nordara.Mivolor;
using Xunit;

namespace nordara.Tests
{
    // The therapy session of the main window on a device stand-in of each kind the program finds
    // (stubs/DeviceStandIn, README; needs the pty shim in LD_PRELOAD), ports /dev/ttyUSB86-89. Two
    // seeded frequencies (appdata.sql) of 1 s each; rows carry the test's tag and are removed.
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// AddFreqs adds these in array order, and the expected device logs list 1000-1200 before
        /// 10000; Freqs[0] is also the one tried with 0 s.
        /// </summary>
        static readonly Guid[] Freqs = { new Guid("5f0c7a1e-0000-4000-8000-000000000101"), new Guid("5f0c7a1e-0000-4000-8000-000000000104") };
        /// <summary>
        /// "s" plus the first 8 hex digits of a new GUID, for example "s1a2b3c4d"; patient names
        /// start with it, which is what the cleanup's STARTING WITH filters and the tbSearch filter
        /// match on.
        /// </summary>
        readonly string tag = "s" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly string dir = Path.Combine(Path.GetTempPath(), "device-standin-session");
        StandIn standIn;

        public SessionTests()
        {
            FormTests.LoadLanguage();
            // Cleared so that an error left over from an earlier test does not fail this test's
            // Dispose.
            Ui.Error = null;
            User.Current = new User(User.ADMINID, "admin", true);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", null);
            // The program's device is closed before the StandIn is disposed.
            Device.Instance.Close();
            standIn?.Dispose();
            // The therapy tables reach the patient through Appointment, so they must be emptied
            // before Appointment and patient; deleting patients first would leave these subqueries
            // matching nothing and the rows behind.
            foreach (string table in new[] { "therapy", "therapy_plazma", "therapy_personal" })
                Exec("DELETE FROM \"" + table + "\" WHERE \"appID\" IN (SELECT a.\"id\" FROM \"Appointment\" a JOIN \"patient\" p ON a.\"patientID\" = p.\"id\" WHERE p.\"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"Appointment\" WHERE \"patientID\" IN (SELECT \"id\" FROM \"patient\" WHERE \"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"patient\" WHERE \"fio\" STARTING WITH @tag");
            User.Current = null;
            // Checked only after cleanup, so a dialog error still leaves the database without
            // tagged rows.
            if (Ui.Error != null)
                throw new Exception("in a dialog", Ui.Error);
        }

        void Exec(string sql)
        {
            // A connection per statement, disposed by the using block; every statement passed in
            // uses the @tag parameter bound below.
            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@tag", tag);
                cmd.ExecuteNonQuery();
            }
        }

        // Starts the stand-in alone in its directory; the program finds and opens it as at its start.
        void Connect(int n, string type)
        {
            // Kept in the field so Dispose can release it even when an assertion fails later.
            standIn = new StandIn(dir, n, type);
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", dir);
            Assert.True((bool)FormTests.Call("InitializeDevice"));
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls for up to 20 s, pumping messages between 20 ms sleeps so UI timers and updates
            // can run; the final assert re-checks, so a timeout fails the test.
            for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
            Assert.True(done());
        }

        MainForm ShowMainWithPatient()
        {
            // A patient is created only when missing, so the second window in
            // TaskDeviceGetsTheListAsTasks reuses the first one's patient and its appointments.
            if (!Patient.GetPatientList().Any(p => p != null && p.Fio == tag + "Session"))
                Patient.Create(tag + "Session", Sex.Women, new DateTime(1970, 5, 6), "", "");
            var main = new MainForm();
            main.Show();
            // Typing the tag filters the list, so Items[0] is expected to be this test's patient.
            Ui.Field<TextBox>(main, "tbSearch").Text = tag;
            Ui.Get<ListView>(main, "lvPatients").Items[0].Selected = true;
            return main;
        }

        // Adds both frequencies through FreqChoiceForm with the given type index and 1 s; the first
        // is tried with 0 s first, which the form refuses. Returns the refusal.
        static string AddFreqs(MainForm main, int type)
        {
            string refusal = null;
            foreach (Guid id in Freqs)
            {
                // Registered before PerformClick because the form opens modally and blocks until
                // it closes.
                Ui.When<FreqChoiceForm>(f =>
                {
                    ComboBox groups = Ui.Get<ComboBox>(f, "FreqGroupComboBox");
                    groups.SelectedItem = groups.Items.Cast<FreqChoiceForm.SubGroupListItem>().Single(g => g.ID == Freq.Cache[id].GroupId);
                    Ui.Get<ListView>(f, "FreqListView").Items.Cast<ListViewItem>().Single(i => ((Freq)i.Tag).ID == id).Selected = true;
                    Ui.Get<ComboBox>(f, "cbFreqType").SelectedIndex = type;
                    // The first frequency is tried with 0 s: Ui.Answer accepts the message box and
                    // captures its text, and the form must still be visible without an OK result.
                    if (id == Freqs[0])
                    {
                        Ui.Get<TextBox>(f, "tbFreqTime").Text = "0";
                        Ui.Answer(DialogResult.OK, t => refusal = t);
                        Ui.Click(f, "bOK");
                        if (!f.Visible || f.DialogResult == DialogResult.OK) throw new Exception("closed with time 0");
                    }
                    Ui.Get<TextBox>(f, "tbFreqTime").Text = "1";
                    Ui.Click(f, "bOK");
                });
                Ui.Field<Button>(main, "bAddFreq").PerformClick();
            }
            return refusal;
        }

        // The newest appointment History lists for the patient: "start-end time" per frequency.
        static string[] History(MainForm main)
        {
            string[] rows = null;
            Ui.When<HistoryForm>(f =>
            {
                Ui.Get<ListView>(f, "appointmentList").Items[0].Selected = true;
                // Row text is column 0, "-", column 1, a space, and column 3, e.g. "1000-1200 1".
                rows = Ui.Get<ListView>(f, "freqsList").Items.Cast<ListViewItem>().Select(i => i.Text + "-" + i.SubItems[1].Text + " " + i.SubItems[3].Text).ToArray();
                Ui.Click(f, "bOK");
            });
            Ui.Field<Button>(main, "bHistory").PerformClick();
            return rows;
        }

        [Theory]
        [InlineData(86, "BinaryFreq")] // announced Cyvotro_Lite_FREQ, found by the probe
        [InlineData(87, "Text")]       // announced Cyvotro_SOLO_NLS
        public void GeneratorRunsTheListOneFrequencyAfterAnother(int n, string type)
        {
            Connect(n, type);
            standIn.SetFlags("phones");
            using (MainForm main = ShowMainWithPatient())
            {
                PictureBox electrode = Ui.Get<PictureBox>(main, "pbElectrode");
                Image notConnected = Ui.Field<Image>(main, "m_ElectrodeNotConnected"), shortCircuit = Ui.Field<Image>(main, "m_ElectrodeShortCircuit");
                WaitFor(() => electrode.Image == notConnected);
                standIn.SetFlags("connected,short");
                WaitFor(() => electrode.Image == shortCircuit);
                standIn.SetFlags("connected");
                WaitFor(() => electrode.Image == null);

                // Type index 2 is what appears as type=2 in the FreqStart lines; "WrongData" is
                // the captured refusal text.
                Assert.Equal("WrongData", AddFreqs(main, 2));
                Button start = Ui.Field<Button>(main, "bStart");
                start.PerformClick();
                // Start is disabled while the list runs and re-enabled after both 1 s frequencies
                // finish.
                Assert.False(start.Enabled);
                WaitFor(() => start.Enabled);
                // Split('-')[0] keeps the text before the first '-', trimmed, so whatever the
                // StandIn appends after it is not compared.
                Assert.Equal(new[] { "FreqStart type=2 start=1000 end=1200 time=1", "FreqStart type=2 start=10000 end=10000 time=1" },
                    standIn.Log.Where(l => l.StartsWith("FreqStart")).Select(l => l.Split('-')[0].Trim()));
                Assert.Equal(new[] { "1000-1200 1", "10000-10000 1" }, History(main));

                // Stop during the first frequency: the device stops, the second never starts.
                start.PerformClick();
                Ui.Field<Button>(main, "bStop").PerformClick();
                Assert.True(start.Enabled);
                // Waiting 1.5 s outlasts the first frequency's 1 s, so a second start would show
                // up; the log should hold the two earlier starts, this start and one stop.
                Thread.Sleep(1500);
                Application.DoEvents();
                Assert.Equal(new[] { "FreqStart", "FreqStart", "FreqStart", "FreqStop" }, standIn.Log.Where(l => l.StartsWith("Freq")).Select(l => l.Split(' ')[0]));

                // A custom range (New frequency) comes with 0 s; Frequency sets its time and signal type.
                ListView therapy = Ui.Get<ListView>(main, "lvTherapy");
                // Emptied so the custom range becomes the only row, Items[0].
                therapy.Items.Clear();
                Ui.When<FreqEditForm>(f =>
                {
                    Ui.Get<TextBox>(f, "tbFreqName").Text = tag;
                    Ui.Get<TextBox>(f, "tbFreqFrom").Text = "3000";
                    Ui.Get<TextBox>(f, "tbFreqTo").Text = "3500";
                    Ui.Click(f, "bOK");
                });
                Ui.Field<Button>(main, "bAddCustomFreq").PerformClick();
                // Selecting the row makes bEditFreq open FreqChoiceForm for it, where the 0 s it
                // came with is replaced by 1 s.
                therapy.Items[0].Selected = true;
                Ui.When<FreqChoiceForm>(f =>
                {
                    Ui.Get<ComboBox>(f, "cbFreqType").SelectedIndex = 2;
                    Ui.Get<TextBox>(f, "tbFreqTime").Text = "1";
                    Ui.Click(f, "bOK");
                });
                Ui.Field<Button>(main, "bEditFreq").PerformClick();
                // Editing time and type keeps the name given in FreqEditForm.
                Assert.Equal(tag, therapy.Items[0].Text);
                start.PerformClick();
                WaitFor(() => start.Enabled);
                // Last matches this third run rather than the earlier ones.
                Assert.Equal("FreqStart type=2 start=3000 end=3500 time=1", standIn.Log.Last(l => l.StartsWith("FreqStart")).Split('-')[0].Trim());
            }
        }

        [Theory]
        [InlineData(88, "BinaryPlazma", 1)]   // Cyvotro_Plazmotronic: distance 4
        [InlineData(89, "BinaryPersonal", 4)] // Cyvotro_Personal: distance 10
        public void TaskDeviceGetsTheListAsTasks(int n, string type, int typeIndex)
        {
            Connect(n, type);
            using (MainForm main = ShowMainWithPatient())
            {
                // The electrode indicator is hidden for these task device types.
                Assert.False(Ui.Get<PictureBox>(main, "pbElectrode").Visible);
                AddFreqs(main, typeIndex);
                Ui.Field<Button>(main, "bStart").PerformClick();
                // Stop follows Start at once; the expected log is checked right away without
                // WaitFor.
                Ui.Field<Button>(main, "bStop").PerformClick();
                // 2 * typeIndex + 2: index 1 gives distance=4 and index 4 gives distance=10,
                // matching the InlineData comments.
                string distance = "distance=" + (2 * typeIndex + 2);
                // PlazmaTask lines are cut before " name", so the task name is not compared, while
                // the other Plazma lines are compared whole.
                Assert.Equal(new[] { "PlazmaClear -> 0", "PlazmaTask start=1000 end=1200 time=1 " + distance, "PlazmaTask start=10000 end=10000 time=1 " + distance,
                    "PlazmaToggle start tasks=2 -> 0", "PlazmaToggle stop tasks=2 -> 0" },
                    standIn.Log.Where(l => l.StartsWith("Plazma")).Select(l => l.StartsWith("PlazmaTask") ? l.Substring(0, l.IndexOf(" name")) : l));
                Assert.Equal(new[] { "1000-1200 1", "10000-10000 1" }, History(main));
            }
            // The next window fills the list from the patient's last session on this device type.
            using (MainForm main = ShowMainWithPatient())
                Assert.Equal(new[] { "1", "1" }, Ui.Get<ListView>(main, "lvTherapy").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
        }
    }
}
