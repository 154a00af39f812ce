using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using EvroRix.Localization;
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
    }
}
