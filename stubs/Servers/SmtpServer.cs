// Part of the stand-in for the program's servers (see Program.cs): the SMTP host mailhost.example.
// Accepts every message on 127.0.0.1 and writes sender, recipients, subject and the decoded text
// body to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    /// <summary>
    /// Start runs the accept loop on a background thread and serves each connection on a background
    /// thread of its own. Serve answers the SMTP verbs line by line and collects the sender and
    /// recipients until DATA. LogMessage splits the message at the first blank line, reads the
    /// headers, decodes the body by its Content-Transfer-Encoding and passes one line to the log
    /// callback.
    /// </summary>
    public class SmtpServer
    {
        private readonly TcpListener listener;
        private readonly Action<string> log;

        public SmtpServer(int port, Action<string> log)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.log = log;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 mailhost.example ready");
                string from = null;
                var to = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "EHLO" || verb == "HELO") writer.WriteLine("250 mailhost.example");
                    else if (verb == "MAIL") { from = line.Substring(line.IndexOf(':') + 1).Trim(); to.Clear(); writer.WriteLine("250 OK"); }
                    else if (verb == "RCPT") { to.Add(line.Substring(line.IndexOf(':') + 1).Trim()); writer.WriteLine("250 OK"); }
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 end with <CRLF>.<CRLF>");
                        var data = new List<string>();
                        while ((line = reader.ReadLine()) != null && line != ".") data.Add(line.StartsWith("..") ? line.Substring(1) : line);
                        LogMessage(from, to, data);
                        writer.WriteLine("250 OK queued");
                    }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else if (verb == "RSET" || verb == "NOOP") writer.WriteLine("250 OK");
                    else writer.WriteLine("502 not implemented");
                }
            }
        }

        private void LogMessage(string from, List<string> to, List<string> data)
        {
            int blank = data.IndexOf("");
            if (blank < 0) blank = data.Count;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string last = null;
            foreach (string h in data.Take(blank))
            {
                if ((h.StartsWith(" ") || h.StartsWith("\t")) && last != null) headers[last] += h.Trim();
                else if (h.Contains(":")) headers[last = h.Substring(0, h.IndexOf(':'))] = h.Substring(h.IndexOf(':') + 1).Trim();
            }
            string body = string.Join("\r\n", data.Skip(blank + 1));
            string encoding;
            headers.TryGetValue("Content-Transfer-Encoding", out encoding);
            if ("base64".Equals(encoding, StringComparison.OrdinalIgnoreCase))
                body = Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\r\n", "")));
            else if ("quoted-printable".Equals(encoding, StringComparison.OrdinalIgnoreCase))
                body = DecodeQuotedPrintable(body);
            string subject;
            headers.TryGetValue("Subject", out subject);
            log($"mail from={from} to={string.Join(",", to)} subject={subject} body={body.Replace("\r\n", "\\n")}");
        }

        private static string DecodeQuotedPrintable(string text)
        {
            var bytes = new List<byte>();
            text = text.Replace("=\r\n", "");
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length) { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
