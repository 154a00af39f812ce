/*
 * Drives the program's WinForms dialogs under Mono while they run against its Firebird databases.
 * Before a test calls code that opens a modal form, it arms Ui.When, whose 50 ms timer finds that
 * form from inside the modal loop, acts on it and stores the first failure in Ui.Error;
 * FormTests.Dispose rethrows it after cleanup. The constructor loads an empty language, signs in
 * the admin and registers a BinaryFreq device on /dev/null before every test. Rows a test creates
 * carry a random tag prefix, and Dispose deletes them child tables first. Program's private steps
 * run through Call by reflection, and the device choice test uses StandIn processes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using cyvotro.dcnls.DialogForm;
using iolib;
using nordara.Mivolor;
using Xunit;

namespace nordara.Tests
{
    // Drives the program's forms while they are shown: a timer of the test thread acts on a dialog
    // inside its ShowDialog loop. Failures inside are kept and rethrown after the dialog returns.
    static class Ui
    {
        /// <summary>
        /// Holds only the first failure, as later ones are ignored; the FormTests constructor
        /// resets it.
        /// </summary>
        public static Exception Error;

        /// <summary>
        /// Must be armed before the call that shows the form: the Forms timer ticks on the UI
        /// thread, which the blocking ShowDialog keeps pumping, so act runs inside that modal loop.
        /// </summary>
        public static void When<T>(Action<T> act, Func<T, bool> match = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                // Takes the first visible form of type T that the predicate accepts.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                // Keeps waiting for 1200 ticks × 50 ms, about 60 s, before giving up.
                if (form == null && ++ticks < 1200)
                    return;
                // Stopped before acting, so act runs at most once.
                timer.Dispose();
                try
                {
                    // The timeout is thrown inside the try so it is recorded like any other
                    // failure.
                    if (form == null)
                        throw new TimeoutException(typeof(T).Name + " did not show");
                    act(form);
                }
                catch (Exception ex)
                {
                    Error = Error ?? ex;
                    // Cancels every modal form so the ShowDialog the test waits in returns and the
                    // test reaches Dispose instead of hanging; ToList copies first, since closing
                    // forms changes OpenForms.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        f.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
        }

        // Mono's MessageBox is a form of its own; the answer ends its modal loop.
        public static void Answer(DialogResult result, Action<string> text = null)
        {
            // Reads the message from the first Label, else from the form's private msgbox_text
            // field, then answers. The box opens from an action, so Answer is armed inside the
            // When action before the click that shows it.
            When<Form>(f => { text?.Invoke(f.Controls.OfType<Label>().FirstOrDefault()?.Text ?? GetText(f)); f.DialogResult = result; },
                f => f.GetType().Name == "MessageBoxForm");
        }

        static string GetText(Form f)
        {
            // Returns null when the form has no such field.
            var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field?.GetValue(f) as string;
        }

        // Mono's file dialogs are forms too: the name is typed into the file name box, then Save/Open.
        public static void ChooseFile(string fileName)
        {
            When<Form>(f =>
            {
                // The exact ComboBox type with DropDown style is the editable file name box, not a
                // derived combo.
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }, f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
        }

        public static T Get<T>(Control root, string name) where T : Control
        {
            // Searches all nested controls; Single throws when the name matches none or several.
            return (T)root.Controls.Find(name, true).Single();
        }

        public static T Field<T>(object owner, string name)
        {
            // Reads a private instance field, such as the designer's menu items and buttons, for
            // tests to click or inspect.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(Form form, string name) { Get<Button>(form, name).PerformClick(); }
    }

    // Against the databases of 003_nordara/src/Database; rows carry the test's tag and are removed.
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Licence files are named after this id, e.g. Licence/&lt;id&gt;.rtf.
        /// </summary>
        internal static readonly Guid LicenceLanguage = new Guid("6f1d2c7e-3b4a-4e59-9a1d-0c2b8e5f4a31");
        /// <summary>
        /// "f" plus the first 8 hex digits of a new Guid, e.g. "f3a9c01d"; every name and fio
        /// starts with it so Dispose's STARTING WITH deletes only this test's rows.
        /// </summary>
        readonly string tag = "f" + Guid.NewGuid().ToString("N").Substring(0, 8);

        // The program runs with a language loaded: here the served language with no texts, so every
        // interface string is its key. Set before each test, as the language tests load others.
        internal static void LoadLanguage()
        {
            // Both properties are set through reflection, LanguageData because it is not public.
            Type language = typeof(EvroRix.Localization.Language);
            language.GetProperty("LanguageData", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<string, language.LanguageService.ProjectItem>>());
            language.GetProperty("CurrentLanguage").SetValue(null, new language.LanguageService.Language { Id = LicenceLanguage });
        }

        public FormTests()
        {
            LoadLanguage();
            Ui.Error = null;
            User.Current = new User(User.ADMINID, "admin", true);
            // Gives code that reads Device.Instance a description to find; nothing here opens it.
            Device.SetInstance(new DeviceDescription { Type = DeviceDescription.InterfaceType.BinaryFreq, PortName = "/dev/null", FriendlyName = "Cyvotro_Lite_FREQ" });
        }

        public void Dispose()
        {
            User.Current = null;
            // Therapies go first, then appointments, then patients, so no row is left referring to
            // one already deleted.
            Exec("DELETE FROM \"therapy\" WHERE \"appID\" IN (SELECT a.\"id\" FROM \"Appointment\" a JOIN \"patient\" p ON a.\"patientID\" = p.\"id\" WHERE p.\"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"Appointment\" WHERE \"patientID\" IN (SELECT \"id\" FROM \"patient\" WHERE \"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"patient\" WHERE \"fio\" STARTING WITH @tag");
            Exec("DELETE FROM \"User\" WHERE \"name\" STARTING WITH @tag");
            Exec("DELETE FROM \"UserFreq\" WHERE \"name\" STARTING WITH @tag");
            // The file the login form keeps a remembered password in, relative to the working
            // directory.
            File.Delete("log.pwd");
            // Thrown after the cleanup has run, with the dialog's failure as the inner exception.
            if (Ui.Error != null)
                throw new Exception("in a dialog", Ui.Error);
        }

        void Exec(string sql, params object[] ps) { Query(sql, ps); }

        // @tag is the test's tag, @p0, @p1... the values given.
        object Query(string sql, params object[] ps)
        {
            // Each call opens its own connection and disposes it; ExecuteScalar gives the first
            // column of the first row, or null when there is none, which the purge check relies
            // on.
            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();
                cmd.CommandText = sql;
                // @tag is added to every command whether it uses it or not; values follow as @p0,
                // @p1 in the order given.
                cmd.Parameters.AddWithValue("@tag", tag);
                for (int i = 0; i < ps.Length; i++) cmd.Parameters.AddWithValue("@p" + i, ps[i]);
                return cmd.ExecuteScalar();
            }
        }

        // One of Program's own steps, as Main calls it.
        internal static object Call(string method, params object[] args)
        {
            // Invoke wraps any exception from the method in TargetInvocationException.
            return typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        static MainForm ShowMain()
        {
            var main = new MainForm();
            // Shown modelessly so the test keeps control; callers dispose it with using.
            main.Show();
            return main;
        }

        static ListViewItem Row(Form form, string list, string text)
        {
            // First row whose text starts with the given text, or null if none does.
            return Ui.Get<ListView>(form, list).Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text.StartsWith(text));
        }

        Guid NewPatient(string name)
        {
            return Patient.Create(tag + name, Sex.Women, new DateTime(1970, 5, 6), "", "");
        }

        [Fact]
        public void LicenceIsAcceptedOnceAndShownFromTheMainWindow()
        {
            // Program looks beside the running exe: here the test host.
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            // The licence path is built from the executable's directory and the language id; when
            // the file is missing, the copy shipped in the test's base directory is placed there
            // and removed in finally, with its folder if left empty.
            string licence = Path.Combine(dir, "Licence", LicenceLanguage + ".rtf");
            string marker = Path.Combine(dir, Program.CurrentLicencePidFile);
            bool ownLicence = !File.Exists(licence);
            if (ownLicence)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(licence));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Licence", LicenceLanguage + ".rtf"), licence);
            }
            // Without the marker the licence counts as not accepted, so the form shows.
            File.Delete(marker);
            bool declineShown = false, closeShown = false;
            try
            {
                // Declining returns false and writes no marker; the decline button's visibility is
                // captured for checking after the dialog.
                Ui.When<LicenceForm>(f => { declineShown = Ui.Get<Button>(f, "bDiscard").Visible; Ui.Click(f, "bDiscard"); });
                Assert.False(Program.ShowLicenceForm());
                Assert.False(File.Exists(marker));

                Ui.When<LicenceForm>(f => { Assert.NotEmpty(f.licenceText.Text); Ui.Click(f, "bApply"); });
                Assert.True(Program.ShowLicenceForm());
                Assert.True(File.Exists(marker));
                Assert.True(Program.ShowLicenceForm()); // accepted: no form

                using (MainForm main = ShowMain())
                {
                    // Opened from the main menu, the form offers Close but no Apply.
                    Ui.When<LicenceForm>(f => { closeShown = Ui.Get<Button>(f, "bClose").Visible && !Ui.Get<Button>(f, "bApply").Visible; Ui.Click(f, "bClose"); });
                    Ui.Field<ToolStripMenuItem>(main, "miLicence").PerformClick();
                }
            }
            finally
            {
                File.Delete(marker);
                if (ownLicence)
                {
                    File.Delete(licence);
                    if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(licence)).Any())
                        Directory.Delete(Path.GetDirectoryName(licence));
                }
            }
            // Checked only after cleanup; an assertion inside an action would land in Ui.Error
            // instead.
            Assert.True(declineShown);
            Assert.True(closeShown);
        }

        [Fact]
        public void FirstLaunchSetsTheAdminPasswordOnlyWhenBothBoxesMatch()
        {
            // The admin's stored password is kept and blanked so CheckAdminCredentials shows the
            // first launch form; finally writes it back, or deletes the row when there was none.
            object before = Query("SELECT \"pass\" FROM \"User\" WHERE \"id\" = @p0", User.ADMINID);
            Exec("UPDATE \"User\" SET \"pass\" = '' WHERE \"id\" = @p0", User.ADMINID);
            try
            {
                bool enabledOnMismatch = true, enabledOnMatch = false;
                Ui.When<FirstLaunchForm_v2>(f =>
                {
                    Ui.Get<TextBox>(f, "textBox1").Text = tag;
                    Ui.Get<TextBox>(f, "textBox2").Text = tag + "x";
                    // OK is disabled while the boxes differ, tag against tag + "x", and enabled
                    // once both hold tag.
                    enabledOnMismatch = f.bOK.Enabled;
                    Ui.Get<TextBox>(f, "textBox2").Text = tag;
                    enabledOnMatch = f.bOK.Enabled;
                    f.bOK.PerformClick();
                });
                Assert.True((bool)Call("CheckAdminCredentials"));
                Assert.False(enabledOnMismatch);
                Assert.True(enabledOnMatch);
                // The password typed in both boxes now signs the admin in.
                Assert.True(User.Authenticate("admin", tag).IsAdmin);
                Assert.True((bool)Call("CheckAdminCredentials")); // set: no form
            }
            finally
            {
                if (before != null)
                    Exec("UPDATE \"User\" SET \"pass\" = @p1 WHERE \"id\" = @p0", User.ADMINID, before);
                else
                    Exec("DELETE FROM \"User\" WHERE \"id\" = @p0", User.ADMINID);
            }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndRemembersTheRightOne()
        {
            string name = tag + "user";
            User.Create(name, "right", true);
            // Removes any remembered password so the form starts empty.
            File.Delete("log.pwd");
            string refusal = null, remembered = null;
            bool stayedOpen = false;

            Ui.When<LoginForm_v2>(f =>
            {
                f.login.SelectedItem = name;
                f.pass.Text = "wrong";
                Ui.Answer(DialogResult.OK, t => refusal = t);
                f.bOK.PerformClick();
                // After the refusal the form must still be open with no OK result.
                stayedOpen = f.Visible && f.DialogResult != DialogResult.OK;
                f.pass.Text = "right";
                Ui.Get<CheckBox>(f, "rememberPasswordCheckBox").Checked = true;
                f.bOK.PerformClick();
            });
            Assert.True((bool)Call("AuthenticateUser"));
            Assert.True(stayedOpen);
            // The message is the text's key because the loaded language has no texts.
            Assert.Equal("BadLoginPass", refusal);
            Assert.Equal(name, User.Current.Name);

            // The second login finds the password already filled in from the remembered file.
            Ui.When<LoginForm_v2>(f => { remembered = f.pass.Text; f.bOK.PerformClick(); });
            Assert.True((bool)Call("AuthenticateUser"));
            Assert.Equal("right", remembered);
            Assert.Equal(name, User.Current.Name);

            // unticked: forgotten
            Ui.When<LoginForm_v2>(f => { Ui.Get<CheckBox>(f, "rememberPasswordCheckBox").Checked = false; f.bOK.PerformClick(); });
            Assert.True((bool)Call("AuthenticateUser"));
            // Logging in with the box unticked deletes the remembered file.
            Assert.False(File.Exists("log.pwd"));
        }

        [Fact]
        public void UsersAreManagedByTheAdminOnly()
        {
            string name = tag + "user";
            // A user who is not the admin does not see the users menu item.
            User.Current = new User(Guid.NewGuid(), tag + "other", true);
            using (MainForm main = ShowMain())
                Assert.False(Ui.Field<ToolStripMenuItem>(main, "miUsers").Visible);
            User.Current = new User(User.ADMINID, "admin", true);

            bool adminDeletable = true, active = true, hadAdmin = User.IsExist(User.ADMINID);
            // The admin row is created when missing so the list has one, and deleted again
            // afterwards.
            if (!hadAdmin) User.Create(User.ADMINID, "admin", tag, true);
            using (MainForm main = ShowMain())
            {
                Ui.When<UserManagerForm>(f =>
                {
                    Ui.Get<TextBox>(f, "name").Text = name;
                    Ui.Get<TextBox>(f, "pass").Text = "pw";
                    Ui.Click(f, "bCreate");
                    Row(f, "userList", "admin").Selected = true;
                    // The admin's row must not be deletable.
                    adminDeletable = Ui.Get<Button>(f, "bDelete").Enabled;
                    Row(f, "userList", name).Selected = true;
                    Ui.Get<CheckBox>(f, "active").Checked = false;
                    Ui.Click(f, "bSave");
                    // An inactive user still authenticates, with IsActive false.
                    active = User.Authenticate(name, "pw").IsActive;
                    Row(f, "userList", name).Selected = true;
                    Ui.Click(f, "bDelete");
                    Ui.Click(f, "bClose");
                });
                Ui.Field<ToolStripMenuItem>(main, "miUsers").PerformClick();
            }
            if (!hadAdmin) Exec("DELETE FROM \"User\" WHERE \"id\" = @p0", User.ADMINID);
            Assert.False(adminDeletable);
            Assert.False(active);
            // After deletion Authenticate returns null.
            Assert.Null(User.Authenticate(name, "pw"));
        }

        [Fact]
        public void NewPatientIsStoredOnlyWhenValid()
        {
            bool okWhenEmpty = true;
            using (MainForm main = ShowMain())
            {
                Ui.When<NewPatientForm>(f =>
                {
                    okWhenEmpty = Ui.Get<Button>(f, "bOK").Enabled;
                    Ui.Get<TextBox>(f, "cFIO").Text = tag + "Ann";
                    Ui.Get<ComboBox>(f, "cSex").SelectedIndex = 1;
                    Ui.Get<DateTimePicker>(f, "cBornDate").Value = new DateTime(1980, 1, 2);
                    Ui.Get<ComboBox>(f, "PatientWeight_ComboBox").SelectedIndex = 2;
                    Ui.Get<ComboBox>(f, "PatientBlood_ComboBox").SelectedIndex = 3;
                    Ui.Get<TextBox>(f, "PatientGrowth_TextBox").Text = "300";
                    // A height of 300 keeps OK disabled; 170 is accepted.
                    if (Ui.Get<Button>(f, "bOK").Enabled) throw new Exception("OK with height 300");
                    Ui.Get<TextBox>(f, "PatientGrowth_TextBox").Text = "170";
                    Ui.Click(f, "bOK");
                });
                Ui.Field<Button>(main, "bNewPatient").PerformClick();
                Assert.Equal(tag + "Ann", main.SelectedPatient.Fio);
            }
            Assert.False(okWhenEmpty);
            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();
                cmd.CommandText = "SELECT \"sex\", \"weight\", \"BLOOD\", \"GROWTH\" FROM \"patient\" WHERE \"fio\" = @p";
                cmd.Parameters.AddWithValue("@p", tag + "Ann");
                using (FbDataReader r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Stored values are the chosen index plus one: sex index 1 → 2, weight 2 → 3,
                    // blood 3 → 4; height is stored as typed, 170.
                    Assert.Equal(new[] { 2, 3, 4, 170 }, Enumerable.Range(0, 4).Select(i => Convert.ToInt32(r[i])));
                }
            }
        }

        [Fact]
        public void DeletedPatientsAreRestoredOrPurged()
        {
            Guid kept = NewPatient("Kept"), purged = NewPatient("Purged");
            using (MainForm main = ShowMain())
            {
                Ui.Field<TextBox>(main, "tbSearch").Text = tag;
                Assert.Equal(2, Ui.Get<ListView>(main, "lvPatients").Items.Count);
                foreach (ListViewItem item in Ui.Get<ListView>(main, "lvPatients").Items) item.Selected = true;
                Ui.Answer(DialogResult.Yes);
                // The Yes answer confirms deletion; both patients leave the list and are flagged
                // deleted, not removed.
                Ui.Field<Button>(main, "bDeletePatient").PerformClick();
                Assert.Empty(Ui.Get<ListView>(main, "lvPatients").Items);
                Assert.Equal(1, Convert.ToInt32(Query("SELECT \"deleteflag\" FROM \"patient\" WHERE \"id\" = @p0", kept)));

                Ui.When<ClientManagerForm>(f =>
                {
                    Row(f, "ClientListView", tag + "Kept").Selected = true;
                    // Restore clears the flag on Kept and Remove deletes Purged from the table, as
                    // the checks below show.
                    Ui.Click(f, "bRestore");
                    Row(f, "ClientListView", tag + "Kept").Selected = false;
                    Row(f, "ClientListView", tag + "Purged").Selected = true;
                    Ui.Click(f, "bRemove");
                    Ui.Click(f, "bOK");
                });
                Ui.Field<ToolStripMenuItem>(main, "miDeletedPatients").PerformClick();
                Assert.Equal(new[] { tag + "Kept" }, Ui.Get<ListView>(main, "lvPatients").Items.Cast<ListViewItem>().Select(i => i.Text));
            }
            Assert.Null(Query("SELECT \"id\" FROM \"patient\" WHERE \"id\" = @p0", purged));
        }

        [Fact]
        public void PatientsAreExportedAndImportedFromTheMainWindow()
        {
            Guid id = NewPatient("Exported");
            NewPatient("Other");
            string file = Path.Combine(Path.GetTempPath(), tag + ".xml");
            string confirmed = null;
            try
            {
                using (MainForm main = ShowMain())
                {
                    // Mono's dialogs open the last folder used, else ~/Desktop, which a fresh machine lacks
                    Ui.Field<SaveFileDialog>(main, "sfdExport").InitialDirectory = Ui.Field<OpenFileDialog>(main, "ofdImport").InitialDirectory = Path.GetTempPath();
                    // The search "tag + Exp" leaves only the exported patient in the list.
                    Ui.Field<TextBox>(main, "tbSearch").Text = tag + "Exp";
                    Ui.Get<ListView>(main, "lvPatients").Items[0].Selected = true;
                    // Armed before the click so the save dialog gets the file name; the export
                    // file then lists only that patient.
                    Ui.ChooseFile(file);
                    Ui.Field<Button>(main, "bExport").PerformClick();
                    Assert.Equal(new[] { tag + "Exported" }, Exchange.GetImportList(file).Values);

                    // The row is deleted so the import has to recreate it; the confirmation text
                    // names the patient.
                    Exec("DELETE FROM \"patient\" WHERE \"id\" = @p0", id);
                    Ui.Field<TextBox>(main, "tbSearch").Text = tag;
                    Ui.ChooseFile(file);
                    Ui.Answer(DialogResult.Yes, t => confirmed = t);
                    Ui.Field<Button>(main, "bImport").PerformClick();
                    Assert.Contains(tag + "Exported", Ui.Get<ListView>(main, "lvPatients").Items.Cast<ListViewItem>().Select(i => i.Text));
                }
                Assert.Contains(tag + "Exported", confirmed);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void HistoryShowsThePatientsAppointments()
        {
            Guid id = NewPatient("History");
            // One appointment with one frequency whose start is 100, which the history form shows
            // as the first frequency's text.
            Appointment.Create(id, DateTime.Now, "", new[] { new Freq { ID = Guid.NewGuid(), Start = 100, End = 200, Type = 1, Time = 60 } });
            int appointments = 0;
            string firstStart = null;
            using (MainForm main = ShowMain())
            {
                Ui.Field<TextBox>(main, "tbSearch").Text = tag;
                Ui.Get<ListView>(main, "lvPatients").Items[0].Selected = true;
                Ui.When<HistoryForm>(f =>
                {
                    ListView list = Ui.Get<ListView>(f, "appointmentList");
                    appointments = list.Items.Count;
                    list.Items[0].Selected = true;
                    firstStart = Ui.Get<ListView>(f, "freqsList").Items[0].Text;
                    Ui.Click(f, "bOK");
                });
                Ui.Field<Button>(main, "bHistory").PerformClick();
            }
            Assert.Equal(1, appointments);
            Assert.Equal("100", firstStart);
        }

        [Fact]
        public void UserFrequenciesAreAddedEditedAndDeleted()
        {
            string stored = null, refused = null;
            bool removed = false;
            using (MainForm main = ShowMain())
            {
                Ui.When<UserFreqListManageForm>(f =>
                {
                    Ui.Click(f, "bAddUserFreq");
                    Ui.Get<TextBox>(f, "tbFreqName").Text = tag + "range";
                    Ui.Get<TextBox>(f, "tbFreqStart").Text = "1000";
                    Ui.Get<TextBox>(f, "tbFreqEnd").Text = "2000";
                    Ui.Click(f, "bSave");
                    // A start of "x" is refused with WrongData and leaves the stored range at
                    // 1000-2000.
                    Ui.Get<TextBox>(f, "tbFreqStart").Text = "x";
                    Ui.Answer(DialogResult.OK, t => refused = t);
                    Ui.Click(f, "bSave");
                    UserFreq uf = UserFreq.GetList().Single(u => u.Name == tag + "range");
                    stored = uf.Start + "-" + uf.End;
                    // Removal asks for confirmation first.
                    Ui.Answer(DialogResult.Yes);
                    Ui.Click(f, "bRemoveUserFreq");
                    removed = !UserFreq.GetList().Any(u => u.Id == uf.Id);
                    Ui.Click(f, "bClose");
                });
                Ui.Field<ToolStripMenuItem>(main, "miUserFreq").PerformClick();
            }
            Assert.Equal("1000-2000", stored);
            Assert.Equal("WrongData", refused);
            Assert.True(removed);
        }
    
        // Two device stand-ins (stubs/DeviceStandIn, README); needs the pty shim in LD_PRELOAD.
        [Fact]
        public void DeviceChoiceOpensTheChosenDevice()
        {
            string dir = Path.Combine(Path.GetTempPath(), "device-standin-formtests");
            // Serials follow the port: "SIM00000" + 82 gives SIM0000082.
            var standIns = new[] { 82, 83 }.Select(n => new StandIn(dir, n, "BinaryFreq", "--serial", "SIM00000" + n)).ToList();
            // Set on the test process, since InitializeDevice searches from it; cleared in
            // finally.
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", dir);
            string[] listed = null;
            try
            {
                Ui.When<SelectDeviceForm>(f =>
                {
                    ListBox devices = f.Controls.OfType<ListBox>().Single();
                    listed = devices.Items.Cast<DeviceDescription>().Select(d => d.PortName).OrderBy(p => p).ToArray();
                    // Picks ttyUSB83, whose serial must then be the one Program keeps.
                    devices.SelectedItem = devices.Items.Cast<DeviceDescription>().Single(d => d.PortName == "/dev/ttyUSB83");
                    f.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
                });
                Assert.True((bool)Call("InitializeDevice"));
                Assert.Equal(new[] { "/dev/ttyUSB82", "/dev/ttyUSB83" }, listed);
                Assert.Equal("/dev/ttyUSB83", Device.Instance.Description.PortName);
                Assert.Equal("SIM0000083", typeof(Program).GetProperty("DeviceSerial", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", null);
                // The device is closed before the processes are stopped.
                Device.Instance.Close();
                standIns.ForEach(s => s.Dispose());
            }
        }
    }
}
