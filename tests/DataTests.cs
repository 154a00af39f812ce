/*
 * Integration tests of the data classes against the user-data database. xUnit builds a new
 * instance for each test, so every test gets its own random tag and starts as the admin. Rows a
 * test makes carry the tag in a patient's fio, a user or user-frequency name, or a UserInfo city,
 * and Dispose deletes rows by those columns. Tests that change shared rows, the admin password and
 * Complaint1, put them back themselves in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using nordara.Mivolor;
using Xunit;

namespace nordara.Tests
{
    // Against the databases 003_nordara/src/Database/create-databases.sh makes; every test removes its rows.
    public class DataTests : IDisposable
    {
        /// <summary>
        /// Ids that must already exist in the databases: Organ1 carries sex 0, Complaint1 is listed
        /// for men under the name "Complaint 1", and PulseGroup is one of the valid frequency
        /// groups.
        /// </summary>
        static readonly Guid Organ1 = new Guid("5f0c7a1e-0000-4000-8000-000000000201");
        static readonly Guid Complaint1 = new Guid("5f0c7a1e-0000-4000-8000-000000000301");
        static readonly Guid PulseGroup = new Guid("b0926b50-8167-4eb9-81ee-49f20e861ad3");
        /// <summary>
        /// "t" plus 8 hex digits, for example t1a2b3c4d. Every cleanup query matches on this
        /// prefix, so other rows are left alone unless their text happens to start with it.
        /// </summary>
        readonly string tag = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Which records are listed depends on User.Current (see the diagnostic test), so each test
        /// starts as the admin.
        /// </summary>
        public DataTests() { User.Current = new User(User.ADMINID, "admin", true); }

        public void Dispose()
        {
            // User.Current is static and a test may have switched it to another user, so it is
            // cleared before the next test.
            User.Current = null;
            // Order matters. These subqueries find appointments through their patient's fio, so
            // rows that point at appointments must go before the appointments, and the
            // appointments before the patients. Deleting the patients first would leave these rows
            // unreachable.
            foreach (var t in new[] { "therapy", "therapy_plazma", "therapy_personal" })
                Exec("DELETE FROM \"" + t + "\" WHERE \"appID\" IN (SELECT a.\"id\" FROM \"Appointment\" a JOIN \"patient\" p ON a.\"patientID\" = p.\"id\" WHERE p.\"fio\" STARTING WITH @tag)");
            // These tables name the appointment column appointmentID, not appID, hence the second
            // loop.
            foreach (var t in new[] { "AppointmentComplaints", "DiagnosticData", "LocalizationData", "MetaTherapyData", "DiacTherapyData", "vegetotest", "vegetotestopen" })
                Exec("DELETE FROM \"" + t + "\" WHERE \"appointmentID\" IN (SELECT a.\"id\" FROM \"Appointment\" a JOIN \"patient\" p ON a.\"patientID\" = p.\"id\" WHERE p.\"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"Appointment\" WHERE \"patientID\" IN (SELECT \"id\" FROM \"patient\" WHERE \"fio\" STARTING WITH @tag)");
            Exec("DELETE FROM \"patient\" WHERE \"fio\" STARTING WITH @tag");
            // The UserInfo test row is inserted with the tag as its city.
            Exec("DELETE FROM \"UserInfo\" WHERE \"city\" = @tag");
            Exec("DELETE FROM \"User\" WHERE \"name\" STARTING WITH @tag");
            Exec("DELETE FROM \"UserFreq\" WHERE \"name\" STARTING WITH @tag");
        }

        object Exec(string sql, object p = null, bool scalar = false)
        {
            using (var con = Db.UserDataConnection)
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@tag", tag);
                if (p != null) cmd.Parameters.AddWithValue("@p", p);
                return scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
        }

        // FirstLaunchForm_v2's step; the admin row as it was is put back by the returned action.
        Action SetAdminPassword(string password)
        {
            // Null here means there was no admin row. The restore action uses this to choose
            // between deleting the row and putting the old pass back.
            var before = Exec("SELECT \"pass\" FROM \"User\" WHERE \"id\" = @p", User.ADMINID, true);
            if (User.IsExist(User.ADMINID)) User.Update(User.ADMINID, "admin", password, true);
            else User.Create(User.ADMINID, "admin", password, true);
            return () =>
            {
                if (before == null) Exec("DELETE FROM \"User\" WHERE \"id\" = @p", User.ADMINID);
                else using (var con = Db.UserDataConnection)
                {
                    var cmd = con.CreateCommand();
                    // Written out in full because this command needs two parameters, and Exec
                    // binds only @tag and @p.
                    cmd.CommandText = "UPDATE \"User\" SET \"pass\" = @pass WHERE \"id\" = @id";
                    cmd.Parameters.AddWithValue("@pass", before);
                    cmd.Parameters.AddWithValue("@id", User.ADMINID);
                    cmd.ExecuteNonQuery();
                }
            };
        }

        /// <summary>
        /// 18 doubles v, v+1, …, v+17 (144 bytes). For example, Graph(3) starts 3.0, 4.0. The tests
        /// compare the stored graph byte for byte with a fresh call.
        /// </summary>
        static byte[] Graph(double v) { return Enumerable.Range(0, 18).SelectMany(i => BitConverter.GetBytes(v + i)).ToArray(); }
        /// <summary>
        /// 36 bytes: a random 16-byte Guid, the doubles 0.25 and 0.5, then the int value. The tests
        /// read that value back through PointList, so Point(6) must come back as Value 6.
        /// </summary>
        static byte[] Point(int value) { return Guid.NewGuid().ToByteArray().Concat(BitConverter.GetBytes(0.25)).Concat(BitConverter.GetBytes(0.5)).Concat(BitConverter.GetBytes(value)).ToArray(); }
        /// <summary>
        /// A frequency range ten wide with type 1 and time 60. For example, F(f1, 100) spans 100 to
        /// 110.
        /// </summary>
        static Freq F(Guid id, int start) { return new Freq { ID = id, Start = start, End = start + 10, Type = 1, Time = 60 }; }

        [Fact]
        public void FirstLaunchWritesAnAdminRowThatStartupAccepts()
        {
            var restore = SetAdminPassword("first-secret");
            try
            {
                // Program.CheckAdminCredentials' test of the stored value
                var pass = (string)Exec("SELECT LOWER(\"pass\") FROM \"User\" WHERE \"id\" = @p", User.ADMINID, true);
                // LOWER makes the check independent of the case of the stored hex digits. The
                // value must be exactly 32 hex digits, not the password text.
                Assert.Matches("^[0-9a-f]{32}$", pass);
                var admin = User.Authenticate("admin", "first-secret");
                Assert.True(admin.IsAdmin && admin.IsActive && !admin.IsMasterUser);
            }
            finally { restore(); }
        }

        [Fact]
        public void UserIsCreatedAuthenticatedUpdatedAndDeleted()
        {
            // Sets the admin password because the master-password checks below expect it to be
            // "admin-secret".
            var restore = SetAdminPassword("admin-secret");
            try
            {
                string name = tag + "user";
                User.Create(name, "pw1", true);
                // A second user with the same name must be refused.
                Assert.ThrowsAny<Exception>(() => User.Create(name, "other", true));
                var u = User.Authenticate(name, "pw1");
                Assert.True(u.Name == name && u.IsActive && !u.IsAdmin && !u.IsMasterUser);
                // A wrong password gives null, not a user.
                Assert.Null(User.Authenticate(name, "pw2"));

                User.Update(u.ID, name, "", false);     // empty keeps the password
                // An inactive user still authenticates. Only IsActive turns false.
                Assert.False(User.Authenticate(name, "pw1").IsActive);
                User.Update(u.ID, name, "pw2", true);
                Assert.Null(User.Authenticate(name, "pw1"));
                Assert.Equal(u.ID, User.Authenticate(name, "pw2").ID);

                // The admin's password counts as the master password, and any user who signs in
                // with it is marked as the master user.
                Assert.True(User.IsMasterPassword("admin-secret"));
                Assert.False(User.IsMasterPassword("pw2"));
                Assert.True(User.Authenticate(name, "admin-secret").IsMasterUser);

                string email = null;
                // Fails while the user has no UserInfo row.
                Assert.False(u.GetRegistryInfo(ref email));
                // The city is the tag so that Dispose removes this row.
                Exec("INSERT INTO \"UserInfo\" (\"userID\", \"email\", \"city\") VALUES (@p, 'a@b.example', @tag)", u.ID);
                Assert.True(u.GetRegistryInfo(ref email));
                Assert.Equal("a@b.example", email);

                User.Delete(u.ID);
                Assert.False(User.IsExist(u.ID));
                Assert.Null(User.Authenticate(name, "pw2"));
            }
            finally { restore(); }
        }

        [Fact]
        public void PatientIsCreatedListedDeletedAndRestored()
        {
            // The fio starts with the tag so that Dispose finds the patient.
            Guid id = Patient.Create(tag + " Ivanova", Sex.Women, new DateTime(1980, 5, 6), "Street 1", "555");
            var p = Patient.GetPatientList().Single(x => x.ID == id);
            Assert.Equal(Sex.Women, p.Sex);
            Assert.Equal(new DateTime(1980, 5, 6), p.BornDate);
            Assert.Equal("Street 1", p.Address);

            // Delete only hides the row: clearing deleteflag below brings the patient back into
            // the list.
            Patient.Delete(id);
            Assert.DoesNotContain(Patient.GetPatientList(), x => x.ID == id);
            // ClientManagerForm's restore
            Exec("UPDATE \"patient\" SET \"deleteflag\" = 0 WHERE \"id\" = @p", id);
            Assert.Contains(Patient.GetPatientList(), x => x.ID == id);
        }

        [Fact]
        public void UserFreqIsCreatedUpdatedAndRemoved()
        {
            var uf = UserFreq.Create(Guid.NewGuid(), tag + "f", 0, 0);
            uf.Name = tag + "g"; uf.Start = 100; uf.End = 200;
            uf.Update();
            var read = UserFreq.GetList().Single(x => x.Id == uf.Id);
            // Comparing as object arrays checks all three fields in one assertion.
            Assert.Equal(new object[] { tag + "g", 100, 200 }, new object[] { read.Name, read.Start, read.End });
            UserFreq.Remove(uf.Id);
            Assert.DoesNotContain(UserFreq.GetList(), x => x.Id == uf.Id);
        }

        [Fact]
        public void FreqListHoldsTheGroupsRangesOnly()
        {
            var groups = FreqGroup.GetValidFreqGroupList().Select(g => g.ID).ToList();
            Assert.Contains(PulseGroup, groups);
            // The group with the empty id holds the user frequencies. The comparison below uses
            // only the valid groups.
            Assert.Contains(FreqGroup.GetList(), g => g.ID == Guid.Empty);   // user frequencies' group
            var inGroups = groups.SelectMany(FreqGroup.GetFreqList).Select(f => f.ID).OrderBy(x => x);
            var all = Freq.GetList();
            Assert.All(all, f => Assert.True(f.Start > 0 && f.End > 0));
            // The ids are sorted and compared as sequences with duplicates kept. So every
            // frequency must be in exactly one valid group, and no frequency may be outside them.
            Assert.Equal(inGroups, all.Select(f => f.ID).OrderBy(x => x));
        }

        [Fact]
        public void AppointmentsKeepTheirTherapyPerDevice()
        {
            Guid pat = Patient.Create(tag + " P", Sex.Men, new DateTime(1970, 1, 1), "", "");
            Guid f1 = Guid.NewGuid(), f2 = Guid.NewGuid(), f3 = Guid.NewGuid(), f4 = Guid.NewGuid();
            var day = new DateTime(2020, 1, 1, 10, 0, 0);
            // The entry with the empty id sits between two real ones. The check on list[3] below
            // expects it to be dropped, leaving f1 and f2 in their order.
            var text = Appointment.Create(pat, day, "text", new[] { F(f1, 100), F(Guid.Empty, 0), F(f2, 200) });
            var plazma = Appointment.CreatePlazma(pat, day.AddDays(1), "plazma", new[] { F(f3, 300) });
            var personal = Appointment.CreatePersonal(pat, day.AddDays(2), "personal", new[] { F(f4, 400) });
            // Made by the same Create as "text" but a day later and with no frequencies.
            Appointment.Create(pat, day.AddDays(3), "empty", new Freq[0]);

            var list = Appointment.GetList(pat);
            // Newest first: day+3, day+2, day+1, then day.
            Assert.Equal(new[] { "empty", "personal", "plazma", "text" }, list.Select(a => a.Epicrise));
            Assert.Equal(new[] { f1, f2 }, list[3].TherapyList.Select(f => f.ID));
            // GetLast passes over the newer "empty" appointment and returns "text".
            Assert.Equal(text.ID, Appointment.GetLast(pat).ID);
            Assert.Equal(plazma.ID, Appointment.GetLastPlazma(pat).ID);
            Assert.Equal(new[] { f4 }, Appointment.GetLastPersonal(pat).TherapyList.Select(f => f.ID));
            Assert.Equal(personal.ID, Appointment.GetLastPersonal(pat).ID);
            Assert.Empty(Appointment.GetLastCombined(pat).TherapyList);
        }

        /// <summary>
        /// Builds a text appointment with exactly one record of each of the seven kinds, all for
        /// Organ1 at the same time, plus an empty plazma appointment one minute earlier. The point
        /// values 3 to 7 tell the kinds apart on reading back. Returns the text appointment's id.
        /// </summary>
        Guid AppointmentWithRecords(Guid pat, DateTime day)
        {
            var a = Appointment.Create(pat, day, "notes", new[] { F(Guid.NewGuid(), 100) });
            Appointment.CreatePlazma(pat, day.AddMinutes(-1), "", new Freq[0]);
            a.SetComplaintList(new[] { Complaint1 }.ToList());
            Appointment.SetAppointmentDiagnosticData(a.ID, Organ1, Graph(1), Point(3), day);
            LocalizationData.Create(a.ID, Organ1, Graph(2), 0.5, 0.75, day);
            MetaTherapyData.Create(a.ID, Organ1, Point(4), day);
            DiacTherapyData.Create(a.ID, Organ1, Point(5), day);
            VegetoData.Create(Guid.NewGuid(), a.ID, Organ1, Guid.NewGuid(), day, Graph(3), Point(6));
            VegetoOpenData.Create(a.ID, Organ1, "process", day, Graph(4), Point(7));
            return a.ID;
        }

        /// <summary>
        /// Counts in a fixed order: complaints, diagnostic, localization, meta therapy, diac
        /// therapy, vegeto, vegeto open.
        /// </summary>
        static int[] RecordCounts(Appointment a)
        {
            return new[] { a.ComplaintList.Count, a.GetDiagnosticData().Count, LocalizationData.GetList(a.ID).Count, MetaTherapyData.GetList(a.ID).Count,
                DiacTherapyData.GetList(a.ID).Count, VegetoData.GetList(a.ID).Count, VegetoOpenData.GetList(a.ID).Count };
        }

        [Fact]
        public void DiagnosticRecordsAreListedAndDeletedRecordsOnlyShownToTheAdmin()
        {
            Guid pat = Patient.Create(tag + " D", Sex.Men, new DateTime(1970, 1, 1), "", "");
            var day = new DateTime(2021, 3, 4, 12, 0, 0);
            var a = new Appointment(AppointmentWithRecords(pat, day));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, RecordCounts(a));
            Assert.Equal(Graph(3), VegetoData.GetList(a.ID)[0].Graph.GetBytes());
            Assert.Equal(6, VegetoData.GetList(a.ID)[0].PointList.Single().Value);
            Assert.Equal(5, DiacTherapyData.GetList(a.ID)[0].PointList.Single().Value);

            OrganDiagnosticData.Delete(a.ID, Organ1, day);
            // After the delete the admin still sees every record.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, RecordCounts(a));
            // Any user whose id is not ADMINID. This one exists only in memory.
            User.Current = new User(Guid.NewGuid(), tag, true);
            // The other user sees the complaint but none of the six organ record kinds.
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, RecordCounts(a));
        }

        [Fact]
        public void ExportedPatientIsImportedBackWithItsRecords()
        {
            Guid pat = Patient.Create(tag + " Exp", Sex.Women, new DateTime(1990, 2, 3), "Addr", "Phone");
            var day = new DateTime(2022, 7, 8, 9, 10, 11);
            AppointmentWithRecords(pat, day);
            // The temp file is deleted in the finally block whatever the import does.
            string file = Path.GetTempFileName();
            try
            {
                Exchange.Export(file, new[] { pat }.ToList());
                // GetImportList maps each exported patient's id to its fio.
                Assert.Equal(tag + " Exp", Exchange.GetImportList(file)[pat]);
                string good = File.ReadAllText(file);
                // an appointment that does not parse: the local copy stays
                File.WriteAllText(file, new System.Text.RegularExpressions.Regex("<APPOINTMENT id=\"[^\"]*\"").Replace(good, "<APPOINTMENT id=\"eA==\"", 1));
                Assert.ThrowsAny<FormatException>(() => Exchange.Import(file));
                // The failed import must leave the original patient not deleted.
                Assert.Equal(0, Convert.ToInt32(Exec("SELECT \"deleteflag\" FROM \"patient\" WHERE \"id\" = @p", pat, true)));
                // Removes every tagged patient except the original, so any copy the failed import
                // left behind cannot be mistaken for the result of the next import.
                Exec("DELETE FROM \"patient\" WHERE \"fio\" STARTING WITH @tag AND \"id\" <> @p", pat);
                File.WriteAllText(file, good);
                Exchange.Import(file);
            }
            finally { File.Delete(file); }

            // Single fails if both patients are listed. The successful import therefore takes the
            // original out of the list, and the copy gets a new id.
            var p = Patient.GetPatientList().Single(x => x.Fio == tag + " Exp");
            Assert.NotEqual(pat, p.ID);
            Assert.Equal(new object[] { Sex.Women, new DateTime(1990, 2, 3), "Addr", "Phone" }, new object[] { p.Sex, p.BornDate, p.Address, p.Phone });
            var apps = Appointment.GetList(p.ID);
            // Both appointments come back newest first: the text one at day, then the plazma one a
            // minute earlier.
            Assert.Equal(new[] { day, day.AddMinutes(-1) }, apps.Select(x => x.Date));
            Assert.Equal("notes", apps[0].Epicrise);
            Assert.Equal(new[] { 100 }, apps[0].TherapyList.Select(f => f.Start));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, RecordCounts(apps[0]));
            // The y coordinate 0.75 given to LocalizationData.Create must survive the round trip.
            Assert.Equal(0.75, LocalizationData.GetList(apps[0].ID)[0].PointY);
        }

        [Fact]
        public void OrganSexAndComplaintUpdateWorkOnTheirColumns()
        {
            Assert.Equal(0, new Organ(Organ1).GetSex());
            var point = new OrganViewPoint(Guid.NewGuid(), 0, 0.5, 0.5);
            // A HashSet keeps one element only when the two points are equal by Equals and
            // GetHashCode, so Clone must give an equal copy.
            Assert.Single(new System.Collections.Generic.HashSet<OrganViewPoint> { point, (OrganViewPoint)point.Clone() });
            Assert.Contains("Complaint 1", Complaint.LoadList(Sex.Men).Select(x => x.Name));
            // Read before the change so the finally block can put back KFita, Sex and Real.
            var c = new Complaint(Complaint1);
            try
            {
                // The arguments are id, name, KFita, sex and real. UpdateDatabase reports success
                // with true, and a fresh read must show the new values.
                Assert.True(new Complaint(Complaint1, "changed", 2.5f, Sex.Women, 0).UpdateDatabase());
                var read = new Complaint(Complaint1);
                Assert.Equal(new object[] { 2.5f, Sex.Women }, new object[] { read.KFita, read.Sex });
            }
            finally { new Complaint(Complaint1, "Complaint 1", c.KFita, c.Sex, c.Real).UpdateDatabase(); }
        }
    }
}
