// Stand-in for the program's servers, which cannot be had here: the language server
// (language-server.example: online probe, WCF IInfoService), the database-update server
// (updates.example), the registration server (registration.example), the report server
// (appserver.example), the internet probe and the SMTP host mailhost.example. The self-update
// server (update.example) is not stood in: its probe answers 503 so the program skips it.
// One process on 127.0.0.1, reached through http_proxy=http://127.0.0.1:<httpPort> and, for SMTP,
// a hosts entry "127.0.0.1 mailhost.example". Every answer is computed from the data folder and
// the request; reports and mails go to <data>/server.log.
// Usage: mono Servers.exe [dataDir] [httpPort] [smtpPort]   (defaults: data beside the exe, 8089, 2525)
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Web;
using language.LanguageService;

namespace Servers
{
    /// <summary>
    /// Main opens the SOAP service, an HttpListener and the SMTP server, then serves HTTP requests
    /// one at a time on the main thread. Handle chooses each answer by host name, path and query.
    /// An exception is logged and answered with 500 while the response can still be written. Log
    /// and Register take the same lock, so server.log and registrations.tsv are written by one
    /// thread at a time. Main must set dataDir before Log or Register is used.
    /// </summary>
    public static class Program
    {
        private static string dataDir;
        private static readonly object logLock = new object();

        public static void Main(string[] args)
        {
            dataDir = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : 8089;
            int smtpPort = args.Length > 2 ? int.Parse(args[2]) : 2525;

            var host = new ServiceHost(new InfoService(dataDir), new Uri($"http://127.0.0.1:{httpPort}/LanguageService/InfoService.svc"));
            host.AddServiceEndpoint(typeof(IInfoService), new BasicHttpBinding { MaxReceivedMessageSize = 10485760 }, "");
            host.Open();

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://*:{httpPort}/");
            listener.Start();

            new SmtpServer(smtpPort, Log).Start();
            Log($"listening: http {httpPort}, smtp {smtpPort}, data {dataDir}");
            Console.WriteLine($"Servers stand-in: http 127.0.0.1:{httpPort}, smtp 127.0.0.1:{smtpPort}, data {dataDir}");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try { Handle(context); }
                catch (Exception ex)
                {
                    Log("error " + context.Request.Url + ": " + ex.Message);
                    try { Reply(context, 500, ex.Message); } catch { }
                }
            }
        }

        public static void Log(string line)
        {
            lock (logLock)
                File.AppendAllText(Path.Combine(dataDir, "server.log"), DateTime.Now.ToString("s") + " " + line + "\n");
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string host = request.Url.Host.ToLowerInvariant();
            string path = request.Url.AbsolutePath;
            NameValueCollection query = HttpUtility.ParseQueryString(request.Url.Query);

            if (path == "/" && request.HttpMethod == "GET")
            {
                if (host == "update.example") Reply(context, 503, "self-update is not served here");
                else Reply(context, 200, "ok");
            }
            else if (host == "updates.example" && path == "/LocalDb/Version/")
                Reply(context, 200, VersionXml());
            else if (host == "updates.example" && path.StartsWith("/Release/localdb/Update/") && path.EndsWith(".zzz"))
            {
                string name = Path.GetFileNameWithoutExtension(path.Substring(path.LastIndexOf('/') + 1));
                string image = Path.Combine(dataDir, "localdb", name + ".FDB");
                if (name.Contains("..") || !File.Exists(image)) NotFound(context);
                else Reply(context, 200, CompressLzmaAlone(image));
            }
            else if (host == "appserver.example" && path == "/appentry/davo.aspx" && query["action"] == "submitstartup")
            {
                Log("startup " + string.Join(" ", query.AllKeys.Where(k => k != "action").Select(k => k + "=" + query[k])));
                Reply(context, 200, "OK");
            }
            else if (host == "appserver.example" && path == "/appentry/mivolor.aspx" && query["action"] == "bugreport" && request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                Func<string, string> b64 = k => Encoding.UTF8.GetString(Convert.FromBase64String(query[k] ?? ""));
                Log($"bugreport osVersion={b64("osVersion")} dbVersion={b64("dbVersion")} appVersion={b64("appVersion")} eMessage={form["eMessage"]} eStack={form["eStack"]}");
                Reply(context, 200, "OK");
            }
            else if (host == "registration.example" && path == "/appentry/entry.aspx" && query["action"] == "userRegistry")
                Reply(context, 200, Register(query));
            else
                NotFound(context);
        }

        private static void NotFound(HttpListenerContext context)
        {
            Reply(context, 404, "not found");
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext context, int status, byte[] body)
        {
            Log($"{context.Request.HttpMethod} {context.Request.Url} -> {status}");
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>Highest version of each database image in data/localdb (CYVOTRO_APPDATA_2.5.FDB, ...).</summary>
        private static string VersionXml()
        {
            string dir = Path.Combine(dataDir, "localdb");
            string[] images = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir, "*.FDB") : new string[0];
            Func<string, string> highest = kind => images.Select(Path.GetFileNameWithoutExtension)
                .Where(n => n.StartsWith("CYVOTRO_" + kind + "_"))
                .Select(n => new Version(n.Substring(n.LastIndexOf('_') + 1)))
                .OrderByDescending(v => v).Select(v => $"<{kind} version=\"{v}\"/>").FirstOrDefault();
            return "<LOCALDB><PROTOCOL version=\"1.0\">" + highest("APPDATA") + highest("USERDATA") + "</PROTOCOL></LOCALDB>";
        }

        /// <summary>LZMA-alone file of the image (xz --format=lzma), the unknown size replaced by the real length.</summary>
        private static byte[] CompressLzmaAlone(string image)
        {
            var xz = new ProcessStartInfo("xz", "--format=lzma --stdout \"" + image + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            byte[] data;
            using (Process process = Process.Start(xz))
            using (var ms = new MemoryStream())
            {
                process.StandardOutput.BaseStream.CopyTo(ms);
                process.WaitForExit();
                if (process.ExitCode != 0) throw new IOException("xz failed on " + image);
                data = ms.ToArray();
            }
            Array.Copy(BitConverter.GetBytes(new FileInfo(image).Length), 0, data, 5, 8);
            return data;
        }

        /// <summary>OK for a new user name (stored in registrations.tsv), 3 for a stored one, ERROR when a field is missing.</summary>
        private static string Register(NameValueCollection query)
        {
            string[] fields = { "SN", "userID", "userName", "email", "phone", "city", "isRegistryCyvotroProjects", "isReceiveNews" };
            string missing = new[] { "SN", "userID", "userName", "email" }.FirstOrDefault(f => string.IsNullOrEmpty(query[f]));
            string answer;
            lock (logLock)
            {
                string path = Path.Combine(dataDir, "registrations.tsv");
                string[] stored = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                if (missing != null) answer = "ERROR " + missing + " is missing";
                else if (stored.Any(l => l.Split('\t')[2] == query["userName"])) answer = "3";
                else
                {
                    File.AppendAllText(path, string.Join("\t", fields.Select(f => (query[f] ?? "").Replace('\t', ' ').Replace('\n', ' '))) + "\n");
                    answer = "OK";
                }
            }
            Log("registration userName=" + query["userName"] + " email=" + query["email"] + ": " + answer);
            return answer;
        }
    }
}
