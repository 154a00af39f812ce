using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using EvroRix.Localization;
using FirebirdSql.Data.FirebirdClient;
using nordara.Mivolor;
using Xunit;

namespace nordara.Tests
{
    /// <summary>Starts stubs/Servers on its own ports (tests/app.config) and routes web requests to it.</summary>
    public sealed class ServersFixture : IDisposable
    {
        public const int HttpPort = 18089, SmtpPort = 12525;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "servers-test-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;
        private readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;

        public ServersFixture()
        {
            Directory.CreateDirectory(Path.Combine(DataDir, "localdb"));
            server = Process.Start(new ProcessStartInfo("mono", $"\"{Bin("Servers.exe")}\" \"{DataDir}\" {HttpPort} {SmtpPort}") { UseShellExecute = false });
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{HttpPort}");
            for (int i = 0; i < 100 && !File.Exists(LogPath); i++) System.Threading.Thread.Sleep(200);
        }

        public string LogPath => Path.Combine(DataDir, "server.log");
        public string Log => File.ReadAllText(LogPath);

        public static string Bin(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        public static int Run(string exe, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("mono", $"\"{Bin(exe)}\" {args}") { UseShellExecute = false, EnvironmentVariables = { ["http_proxy"] = "" } }))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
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

        private void WriteLanguage(Guid id, int active, string version)
        {
            string dir = Path.Combine(servers.DataDir, "lang", id.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "language.txt"), $"name=Test {active}\nactive={active}\nversion={version}\n");
            string iface = "0e38c6ac-808d-41c4-b921-da22b822f950\t";
            File.WriteAllText(Path.Combine(dir, LanguageProject.Mivolor + ".tsv"), iface + Guid.NewGuid() + "\tServerTest_M\tfrom Mivolor\t\n");
            File.WriteAllText(Path.Combine(dir, LanguageProject.Davo + ".tsv"), iface + Guid.NewGuid() + "\tServerTest_D\tfrom Davo\t\n");
        }

        /// <summary>Language keeps the language list for the process; start from an empty cache.</summary>
        private static void ForgetLanguageList()
        {
            typeof(Language).GetProperty("LanguageList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void ActiveLanguagesAreListedAndTheStoredLanguageLoadsOnlineAndOffline()
        {
            Guid active = Guid.NewGuid(), inactive = Guid.NewGuid();
            WriteLanguage(active, 1, "1.0.0.1");
            WriteLanguage(inactive, 0, "1.0.0.1");
            string selected = PathMapUtil.LocalizationSelectedLanguagePath();
            byte[] selectedBefore = File.Exists(selected) ? File.ReadAllBytes(selected) : null;
            ForgetLanguageList();
            try
            {
                LanguageEncrypt.EncryptionSalt = Serial;
                Language.MergedProjects.Clear();
                Language.MergedProjects.Add(LanguageProject.Mivolor);
                Language.MergedProjects.Add(LanguageProject.Davo);
                Assert.Equal(0, ServersFixture.Run("LanguageFiles.exe", $"{Serial} \"{servers.DataDir}\" {active}"));
                WriteLanguage(active, 1, "1.0.0.2");

                Assert.Equal(new[] { active }, Language.GetLanguageList().Select(l => l.Id).ToArray());
                Assert.False(Language.LoadDefaultLanguage());

                Assert.Equal(0, ServersFixture.Run("LanguageFiles.exe", $"{Serial} \"{servers.DataDir}\" {active}"));
                Assert.True(Language.LoadDefaultLanguage());
                Assert.Equal("Test 1", Language.CurrentLanguage.Name);
                Assert.Equal("from Mivolor", Language.GetInterfaceString("ServerTest_M"));
                Assert.Equal("from Davo", Language.GetInterfaceString("ServerTest_D"));

                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
                Assert.True(Language.LoadDefaultLanguage());
                Assert.Equal("Local language", Language.CurrentLanguage.Name);
            }
            finally
            {
                WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{ServersFixture.HttpPort}");
                ForgetLanguageList();
                foreach (Guid project in new[] { LanguageProject.Mivolor, LanguageProject.Davo })
                    File.Delete(PathMapUtil.LanguagePath(project, active));
                if (selectedBefore != null) File.WriteAllBytes(selected, selectedBefore);
                else File.Delete(selected);
            }
        }

        private static object Exec(string dbPath, string sql, params object[] values)
        {
            using (var con = new FbConnection($"DataSource=localhost;Dialect=3;Database={dbPath};User=SYSDBA;Password=masterkey;ServerType=1;"))
            {
                con.Open();
                var cmd = con.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        private static void InvokeProgram(string method, params object[] args)
        {
            typeof(Program).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void DatabaseUpdateInstallsTheNewImagesAndKeepsTheUsersData()
        {
            string tag = "upd" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var installed = new System.Collections.Generic.List<string>();
            Exec(Db.GetDbPath(Db.UserDataFileName), "INSERT INTO \"User\" (\"id\", \"name\", \"pass\", \"active\") VALUES (@p0, @p1, '', 1)", Guid.NewGuid(), tag);
            try
            {
                // the server publishes each database one minor version up, without the user's row
                foreach (string name in new[] { Db.ApplicationDataFileName, Db.UserDataFileName })
                {
                    string live = Db.GetDbPath(name);
                    var version = new Version((string)Exec(live, "SELECT FIRST 1 \"vernum\" FROM \"version\" ORDER BY \"date\" DESC"));
                    string next = new Version(version.Major, version.Minor + 1).ToString(2);
                    string image = Path.Combine(servers.DataDir, "localdb", Path.GetFileNameWithoutExtension(name) + "_" + next + ".FDB");
                    FbConnection.ClearAllPools();
                    File.Copy(live, image, true);
                    Exec(image, "INSERT INTO \"version\" (\"vernum\", \"date\") VALUES (@p0, DATEADD(1 DAY TO CURRENT_TIMESTAMP))", next);
                    Exec(image, "DELETE FROM \"User\" WHERE \"name\" = @p0", tag);
                    installed.Add(next);
                }
                FbConnection.ClearAllPools();

                using (var update = new DbUpdate())
                {
                    Assert.True(update.Check());
                    InvokeProgram("UpdateDb", update);
                    Assert.Equal(new Version(installed[0]), update.AppDataVersion);
                    Assert.Equal(new Version(installed[1]), update.UserDataVersion);
                }
                Assert.NotNull(Exec(Db.GetDbPath(Db.UserDataFileName), "SELECT \"id\" FROM \"User\" WHERE \"name\" = @p0", tag));
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(Db.GetDbPath(Db.UserDataFileName)), "*.backup"));
            }
            finally
            {
                Exec(Db.GetDbPath(Db.UserDataFileName), "DELETE FROM \"User\" WHERE \"name\" = @p0", tag);
                for (int i = 0; i < installed.Count; i++)
                    Exec(Db.GetDbPath(i == 0 ? Db.ApplicationDataFileName : Db.UserDataFileName), "DELETE FROM \"version\" WHERE \"vernum\" = @p0", installed[i]);
                foreach (string image in Directory.GetFiles(Path.Combine(servers.DataDir, "localdb"))) File.Delete(image);
            }
        }
    }
}
