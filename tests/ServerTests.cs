/*
 * Runs the program's network features against a stub server process. A class fixture starts it
 * under mono with a temporary data directory, routes WebRequest traffic through it by replacing
 * the default web proxy, and exposes its log. The tests write data on the server side; drive
 * language download, registration, database update, update packages, reports and password
 * recovery; then check the server log, files in the data directory and user database rows read
 * through Exec. Rows and files added outside the data directory are removed in finally blocks, and
 * the directory itself goes when the fixture is disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using EvroRix.Localization;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using iolib;
using nordara.Mivolor;
using Xunit;

namespace nordara.Tests
{
    /// <summary>
    /// Starts stubs/Servers on its own HTTP port and routes web requests to it; its SMTP listener takes
    /// the code's default port 25 of mailhost.example (the hosts entry .ci/run adds).
    /// </summary>
    public sealed class ServersFixture : IDisposable
    {
        public const int HttpPort = 18089, SmtpPort = 25;
        /// <summary>
        /// A new directory for each fixture instance, so nothing left by an earlier run is visible;
        /// the server gets it as its first argument.
        /// </summary>
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "servers-test-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;
        /// <summary>
        /// Kept so that Dispose can restore the previous proxy after all the tests of the class.
        /// </summary>
        private readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;

        public ServersFixture()
        {
            Directory.CreateDirectory(Path.Combine(DataDir, "localdb"));
            server = Process.Start(new ProcessStartInfo("mono", $"\"{Bin("Servers.exe")}\" \"{DataDir}\" {HttpPort} {SmtpPort}") { UseShellExecute = false });
            // From here on, every WebRequest in this domain goes through the stub, whatever host
            // it names.
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{HttpPort}");
            // The log file appearing is taken as the sign that the server has started; this polls
            // at most 100 times 200 ms (20 seconds) and carries on whether or not the file
            // appeared.
            for (int i = 0; i < 100 && !File.Exists(LogPath); i++) System.Threading.Thread.Sleep(200);
        }

        public string LogPath => Path.Combine(DataDir, "server.log");
        public string Log => File.ReadAllText(LogPath);

        public static string Bin(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        public static int Run(string exe, string args)
        {
            // Runs a helper assembly that sits beside the tests, with http_proxy emptied in the
            // child's environment so the child does not take a proxy from the inherited one; the
            // caller checks the exit code.
            using (Process p = Process.Start(new ProcessStartInfo("mono", $"\"{Bin(exe)}\" {args}") { UseShellExecute = false, EnvironmentVariables = { ["http_proxy"] = "" } }))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            // The proxy is restored first, and after Kill the process is waited for so that its
            // files are released before the directory is deleted.
            WebRequest.DefaultWebProxy = previousProxy;
            server.Kill();
            server.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }

    public class ServerTests : IClassFixture<ServersFixture>
    {
        private const string Serial = "SN-SERVERTEST";
        private readonly ServersFixture servers;

        public ServerTests(ServersFixture servers)
        {
            this.servers = servers;
        }

        private static void WriteLanguage(string dataDir, Guid id, int active, string version)
        {
            // Writes one language the way the stub reads it: language.txt with a name, an active
            // flag and a version, plus one tab-separated file per project, named by the project
            // Guid.
            string dir = Path.Combine(dataDir, "lang", id.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "language.txt"), $"name=Test {active}\nactive={active}\nversion={version}\n");
            // The same interface directory id the language files use; each row holds the
            // directory, the item id, the key, the value and an empty last field.
            string iface = "0e38c6ac-808d-41c4-b921-da22b822f950\t";
            File.WriteAllText(Path.Combine(dir, LanguageProject.Mivolor + ".tsv"), iface + Guid.NewGuid() + "\tServerTest_M\tfrom Mivolor\t\n");
            File.WriteAllText(Path.Combine(dir, LanguageProject.Davo + ".tsv"), iface + Guid.NewGuid() + "\tServerTest_D\tfrom Davo\t\n");
        }

        /// <summary>
        /// Runs in a domain of its own: Language keeps its list for the domain, and once embedded
        /// Firebird has been opened Mono no longer sees the WCF client endpoints in this domain.
        /// </summary>
        [Fact]
        public void ActiveLanguagesAreListedAndTheStoredLanguageLoadsOnlineAndOffline()
        {
            // The new domain takes the current setup so the same assemblies load there; the data
            // directory travels through SetData because DoCallBack takes a delegate with no
            // arguments.
            AppDomain domain = AppDomain.CreateDomain("language", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("dataDir", servers.DataDir);
            domain.DoCallBack(LanguagesOnlineAndOffline);
        }

        private static void LanguagesOnlineAndOffline()
        {
            string dataDir = (string)AppDomain.CurrentDomain.GetData("dataDir");
            // Statics are separate in each domain, so the fixture's proxy is not set here and must
            // be set again.
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{ServersFixture.HttpPort}");
            Guid active = Guid.NewGuid(), inactive = Guid.NewGuid();
            WriteLanguage(dataDir, active, 1, "1.0.0.1");
            WriteLanguage(dataDir, inactive, 0, "1.0.0.1");
            string selected = PathMapUtil.LocalizationSelectedLanguagePath();
            // Other tests share the selected-language file, so its bytes are kept for the finally
            // block to write back, or it is deleted if it did not exist.
            byte[] selectedBefore = File.Exists(selected) ? File.ReadAllBytes(selected) : null;
            try
            {
                LanguageEncrypt.EncryptionSalt = Serial;
                Language.MergedProjects.Clear();
                Language.MergedProjects.Add(LanguageProject.Mivolor);
                Language.MergedProjects.Add(LanguageProject.Davo);
                Assert.Equal(0, ServersFixture.Run("LanguageFiles.exe", $"{Serial} \"{dataDir}\" {active}"));
                WriteLanguage(dataDir, active, 1, "1.0.0.2");

                // An offline call first: the list it gives is empty, and the next call online asks again.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
                Assert.Empty(Language.GetLanguageList());
                WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{ServersFixture.HttpPort}");
                // Only the language written with active=1 is listed.
                Assert.Equal(new[] { active }, Language.GetLanguageList().Select(l => l.Id).ToArray());
                // Loading is expected to fail now and to succeed only after the helper has run
                // again below.
                Assert.False(Language.LoadDefaultLanguage());

                Assert.Equal(0, ServersFixture.Run("LanguageFiles.exe", $"{Serial} \"{dataDir}\" {active}"));
                Assert.True(Language.LoadDefaultLanguage());
                // The name comes from the server's language.txt, and the strings of both projects
                // are merged into one lookup.
                Assert.Equal("Test 1", Language.CurrentLanguage.Name);
                Assert.Equal("from Mivolor", Language.GetInterfaceString("ServerTest_M"));
                Assert.Equal("from Davo", Language.GetInterfaceString("ServerTest_D"));

                // Offline, the stored files still load, but the name is a local one instead of the
                // server's.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
                Assert.True(Language.LoadDefaultLanguage());
                Assert.Equal("Local language", Language.CurrentLanguage.Name);

                // The served language (stubs/Servers/data, as start.sh writes it) names the seeded catalogue.
                Assert.Equal(0, ServersFixture.Run("LanguageFiles.exe", Serial));
                Assert.True(Language.LoadDefaultLanguage());
                // Only ID is set, so Name must resolve through the loaded language to the seeded
                // strings.
                Assert.Equal("Detox", new FreqGroup { ID = new Guid("2c2b87fb-5595-4c32-9af4-a9f0faccadf6") }.Name);
                Assert.Equal("Detox 1", new Freq { ID = new Guid("5f0c7a1e-0000-4000-8000-000000000103") }.Name);
            }
            finally
            {
                foreach (Guid project in new[] { LanguageProject.Mivolor, LanguageProject.Davo })
                    foreach (Guid lang in new[] { active, FormTests.LicenceLanguage })
                        File.Delete(PathMapUtil.LanguagePath(project, lang));
                if (selectedBefore != null) File.WriteAllBytes(selected, selectedBefore);
                else File.Delete(selected);
            }
        }

        private static object Exec(string dbPath, string sql, params object[] values)
        {
            // Each call opens its own embedded Firebird connection (ServerType=1) with pooling
            // off, so the database file is not held between calls.
            using (var con = new FbConnection($"DataSource=localhost;Dialect=3;Database={dbPath};User=SYSDBA;Password=masterkey;ServerType=1;Pooling=false;"))
            {
                con.Open();
                var cmd = con.CreateCommand();
                cmd.CommandText = sql;
                // Values bind in order as @p0, @p1 and so on; ExecuteScalar gives the first column
                // of the first row, or null when no row matches, which callers use as a test for
                // absence.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The registration form as the program opens it, on a device stand-in (stubs/DeviceStandIn,
        /// /dev/ttyUSB78; needs the pty shim in LD_PRELOAD) found and opened as at the program's start.
        /// </summary>
        [Fact]
        public void RegistrationStoresUserInfoOnOkAndShowsTheServersAnswerOtherwise()
        {
            FormTests.LoadLanguage();
            string tag = "reg" + Guid.NewGuid().ToString("N").Substring(0, 8), userDb = Db.GetDbPath(Db.UserDataFileName);
            Guid id = Guid.NewGuid();
            string deviceDir = Path.Combine(servers.DataDir, "device");
            // A StandIn device on number 78 that reports serial SIMREG0078, the serial
            // RegistrationCheck is given below.
            var standIn = new StandIn(deviceDir, 78, "BinaryFreq", "--serial", "SIMREG0078");
            string refused = null;
            bool stayedOpen = false;
            Ui.Error = null;
            try
            {
                Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", deviceDir);
                Assert.True((bool)FormTests.Call("InitializeDevice"));

                User.Current = new User(id, tag, true);
                // Runs when RegistrationCheck opens the form. The first OK carries only a user
                // name; the server refuses it, and the message box text is captured, while the
                // form must stay open with no row stored. The second OK, with e-mail, phone and
                // city filled in, is the one that registers.
                Ui.When<UserRegistryForm>(f =>
                {
                    f.UserName = tag;
                    Ui.Answer(DialogResult.OK, t => refused = t);
                    Ui.Get<Button>(f, "bOK").PerformClick();
                    stayedOpen = f.Visible && Exec(userDb, "SELECT \"userID\" FROM \"UserInfo\" WHERE \"userID\" = @p0", id) == null;
                    f.UserEmail = tag + "@user.example";
                    f.UserPhone = "123";
                    f.UserCity = "Town";
                    Ui.Get<Button>(f, "bOK").PerformClick();
                });
                FormTests.Call("RegistrationCheck", "SIMREG0078");
                Assert.Null(Ui.Error);
                Assert.True(stayedOpen);
                Assert.Equal("RegistryRequestFailed\r\nServer responce:\r\nERROR email is missing", refused);
                // The stored row must hold all three fields from the second OK, and the server
                // must have recorded the same registration with the device serial first.
                Assert.Equal("Town", Exec(userDb, "SELECT \"city\" FROM \"UserInfo\" WHERE \"userID\" = @p0 AND \"email\" = @p1 AND \"phone\" = '123'", id, tag + "@user.example"));
                Assert.Contains($"SIMREG0078\t{id}\t{tag}\t{tag}@user.example\t123\tTown\t1\t1", File.ReadAllText(Path.Combine(servers.DataDir, "registrations.tsv")));
            }
            finally
            {
                User.Current = null;
                Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", null);
                Device.Instance?.Close();
                standIn.Dispose();
                Exec(userDb, "DELETE FROM \"UserInfo\" WHERE \"userID\" = @p0", id);
            }
        }

        /// <summary>
        /// The server publishes freshly created databases (create-databases.sh) one minor version up;
        /// the program's update runs as Main starts it. The installed files keep that version afterwards.
        /// </summary>
        [Fact]
        public void DatabaseUpdateInstallsTheNewVersionsAndKeepsTheUsersData()
        {
            string tag = "upd" + Guid.NewGuid().ToString("N").Substring(0, 8), fresh = Path.Combine(servers.DataDir, "fresh");
            string[] names = { Db.ApplicationDataFileName, Db.UserDataFileName }, versions = new string[2];
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../003_nordara/src/Database/create-databases.sh");
            using (Process create = Process.Start(new ProcessStartInfo(script, $"\"{fresh}\"") { UseShellExecute = false }))
                create.WaitForExit();
            // For each database, the newest row of its version table gives the installed version,
            // and the minor part goes up by one; for example 3.4 becomes 3.5, since ToString(2)
            // keeps only major and minor. The fresh file moves into the stub's localdb as
            // name_version.FDB, and its version rows are set to match.
            for (int i = 0; i < 2; i++)
            {
                var live = new Version((string)Exec(Db.GetDbPath(names[i]), "SELECT FIRST 1 \"vernum\" FROM \"version\" ORDER BY \"date\" DESC"));
                versions[i] = new Version(live.Major, live.Minor + 1).ToString(2);
                string image = Path.Combine(servers.DataDir, "localdb", Path.GetFileNameWithoutExtension(names[i]) + "_" + versions[i] + ".FDB");
                File.Move(Path.Combine(fresh, names[i]), image);
                Exec(image, "UPDATE \"version\" SET \"vernum\" = @p0", versions[i]);
            }
            // A patient created before the update; its name is checked afterwards to show that the
            // user data survived.
            Guid patient = Patient.Create(tag, Sex.Women, new DateTime(1970, 5, 6), "", "");
            // as on the program's UI thread: WorkForm's completion comes through the loop that ShowDialog pumps. Mono's
            // WindowsFormsSynchronizationContext posts to the thread that made the first control (maybe another test's),
            // so this thread gets a context of its own, which WorkForm's creation must not replace.
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new ThreadContext());
            try
            {
                using (var update = new DbUpdate())
                {
                    // Check is expected to find updates; UpdateDb is the program's own step,
                    // called by reflection through FormTests.Call.
                    Assert.True(update.Check());
                    FormTests.Call("UpdateDb", update);
                    Assert.Equal(new Version(versions[0]), update.AppDataVersion);
                    Assert.Equal(new Version(versions[1]), update.UserDataVersion);
                }
                // a download that fails reaches the caller (Main mails it as a bug report)
                using (var update = new DbUpdate { UpdateInfoXml = new System.Xml.XmlDocument() })
                {
                    // Update info written by hand names an application database version for which
                    // the stub has no image, so the download fails; the WebException comes wrapped
                    // in TargetInvocationException because the call goes through reflection.
                    update.UpdateInfoXml.LoadXml("<LOCALDB><PROTOCOL version=\"1.0\"><APPDATA version=\"99.0\"/></PROTOCOL></LOCALDB>");
                    Assert.IsType<WebException>(Assert.Throws<System.Reflection.TargetInvocationException>(() => FormTests.Call("UpdateDb", update)).InnerException);
                }
                Assert.Equal(tag, Exec(Db.GetDbPath(Db.UserDataFileName), "SELECT \"fio\" FROM \"patient\" WHERE \"id\" = @p0", patient));
                // The update must not leave *.backup files beside the user database.
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(Db.GetDbPath(Db.UserDataFileName)), "*.backup"));
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                Exec(Db.GetDbPath(Db.UserDataFileName), "DELETE FROM \"patient\" WHERE \"id\" = @p0", patient);
                // The images in localdb are removed, so any later use of that directory in the
                // same fixture starts empty.
                foreach (string image in Directory.GetFiles(Path.Combine(servers.DataDir, "localdb"))) File.Delete(image);
            }
        }

        /// <summary>Posts to the message loop of the thread that made it.</summary>
        private sealed class ThreadContext : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Created on the constructing thread, and CreateControl gives it a handle, so
            /// BeginInvoke runs callbacks on that thread's message loop; only Post is overridden,
            /// so Send keeps the base behaviour of calling the delegate directly.
            /// </summary>
            private readonly Control control = new Control();
            public ThreadContext() { control.CreateControl(); }
            public override void Post(System.Threading.SendOrPostCallback d, object state) { control.BeginInvoke(d, state); }
        }

        /// <summary>The program's own update files (EvroRix.Updater): hash tables, and an install that fails its checksum.</summary>
        [Fact]
        public void UpdateHashTablesKeepEveryEntryAndAFailedInstallPutsTheFileBack()
        {
            // A round trip through a stream: both entries must come back, in insertion order,
            // because Assert.Equal compares the key sequence.
            var hashes = new EvroRix.Updater.Classes.HashTable();
            hashes.Items.Add("a.dll", new byte[] { 1 });
            hashes.Items.Add("b.dll", new byte[] { 2 });
            Assert.Equal(new[] { "a.dll", "b.dll" }, EvroRix.Updater.Classes.HashTable.TableFromStream(hashes.ToStream()).Items.Keys);

            string dir = Path.Combine(servers.DataDir, "updater"), app = Path.Combine(dir, "app"), live = Path.Combine(app, "a.dll");
            Directory.CreateDirectory(app);
            File.WriteAllText(live, "old");
            File.WriteAllText(Path.Combine(dir, "a.dll"), "new");
            // The entry first names the new file by its full path for MakeCompressedDirectory.
            // After that, its path becomes relative to the app directory and its hash becomes a
            // 20-byte value that the packed content is not expected to match, so the install must
            // fail.
            var update = new EvroRix.Updater.Classes.UpdateHashTable();
            update.Items.Add("a.dll", new EvroRix.Updater.Classes.UpdateHashTable.HashItem { OriginalPath = Path.Combine(dir, "a.dll"), OriginalFileName = "a.dll" });
            update.MakeCompressedDirectory(dir);
            update.Items["a.dll"].OriginalPath = "a.dll";
            update.Items["a.dll"].OriginalHash = new byte[20];
            var installer = new EvroRix.Updater.Classes.UpdateInstaller(Path.Combine(dir, "update"), app);
            Assert.Equal("Install checksum failed", Assert.Throws<InvalidOperationException>(() => installer.InstallDiff(update)).Message);
            // After the failed install, the app directory holds only the original file, with its
            // old content.
            Assert.Equal(new[] { live }, Directory.GetFiles(app));
            Assert.Equal("old", File.ReadAllText(live));
        }

        [Fact]
        public void StartupAndBugReportsReachTheServerWithTheirFields()
        {
            User.Current = new User(User.ADMINID, "admin", true);
            try
            {
                // The serial and the exception message contain &, =, + and %, and the log lines
                // below check that these reach the server unchanged.
                FormTests.Call("MailStartupReport", "SN 001&x=1+2");
                FormTests.Call("MailBugReport", new InvalidOperationException("bad & worse = 100% + more"));
            }
            finally
            {
                User.Current = null;
            }
            string db = Db.GetVersion().ToString(2);
            Assert.Contains($"startup product=davo SN=SN 001&x=1+2 machineName={Environment.MachineName} userName={Environment.UserName} osVersion={Environment.OSVersion}", servers.Log);
            // The startup line ends with an empty email field for this user.
            Assert.Contains($"dbVersion={db} email=\n", servers.Log);
            Assert.Contains($"bugreport osVersion={Environment.OSVersion} dbVersion={db} appVersion={typeof(Program).Assembly.GetName().Version.ToString(2)} eMessage=bad & worse = 100% + more eStack=", servers.Log);
        }

        [Fact]
        public void ForgottenPasswordIsMailedAndThenLogsIn()
        {
            string tag = "pw" + Guid.NewGuid().ToString("N").Substring(0, 8), userDb = Db.GetDbPath(Db.UserDataFileName);
            Guid id = Guid.NewGuid();
            // Admin rows are added only when missing, and these flags make the finally block
            // remove only what this test added.
            bool addAdmin = Exec(userDb, "SELECT \"id\" FROM \"User\" WHERE \"id\" = @p0", User.ADMINID) == null;
            bool addAdminInfo = Exec(userDb, "SELECT \"userID\" FROM \"UserInfo\" WHERE \"userID\" = @p0", User.ADMINID) == null;
            if (addAdmin) Exec(userDb, "INSERT INTO \"User\" (\"id\", \"name\", \"pass\", \"active\") VALUES (@p0, @p1, '', 1)", User.ADMINID, "admin" + tag);
            if (addAdminInfo) Exec(userDb, "INSERT INTO \"UserInfo\" (\"userID\", \"email\") VALUES (@p0, @p1)", User.ADMINID, tag + "@admin.example");
            User.Create(id, tag, "old", true);
            // A second user whose name ends in "none" gets no UserInfo row, so it has no e-mail
            // address.
            User.Create(tag + "none", "old", true);
            Exec(userDb, "INSERT INTO \"UserInfo\" (\"userID\", \"email\") VALUES (@p0, @p1)", id, tag + "@user.example");
            Ui.Error = null;
            try
            {
                Ui.Answer(DialogResult.Yes); // one question only: the user without an e-mail address is not asked
                foreach (string login in new[] { tag + "none", tag })
                    using (var form = new LoginForm_v2())
                    {
                        form.login.Text = login;
                        // OnPasswordRecovery is not public, so it is invoked by reflection on a
                        // form whose login box holds the name; the user without e-mail goes first.
                        form.GetType().GetMethod("OnPasswordRecovery", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null);
                    }
                Assert.Null(Ui.Error);
                Assert.NotNull(User.Authenticate(tag + "none", "old")); // no e-mail address: nothing changes
                // The SMTP stub logs each mail; the doubled braces in the interpolated pattern
                // become {8}, so the group captures the new password's eight digits.
                var mail = System.Text.RegularExpressions.Regex.Match(servers.Log, $"mail from=<noreply@mailhost.example> to=<{tag}@user.example> subject=Password recovery body=.*New password - (\\d{{8}})\\b");
                Assert.True(mail.Success, servers.Log);
                Assert.Null(User.Authenticate(tag, "old"));
                Assert.Equal(id, User.Authenticate(tag, mail.Groups[1].Value).ID);
            }
            finally
            {
                Exec(userDb, "DELETE FROM \"UserInfo\" WHERE \"userID\" = @p0", id);
                User.Delete(id);
                // The second user was created without a known id, so it is deleted by name.
                Exec(userDb, "DELETE FROM \"User\" WHERE \"name\" = @p0", tag + "none");
                if (addAdminInfo) Exec(userDb, "DELETE FROM \"UserInfo\" WHERE \"userID\" = @p0", User.ADMINID);
                if (addAdmin) User.Delete(User.ADMINID);
            }
        }
    }
}
