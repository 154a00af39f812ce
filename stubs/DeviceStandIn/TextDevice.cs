// Part of the device stand-in (see Program.cs): answers as a text-protocol device (iolib's
// v10_TextDevice, protocol 1.5), one "#..." line per "$...\r\n" command, per DEVICE.md §2.10, §4.
// Bytes before a '$' (e.g. a binary probe) are ignored without reply.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceStandIn
{
    class TextDevice
    {
        readonly string serial;
        // The end of the running frequency (after its time, in seconds); the first reply after it
        // carries "#FREQEND", which ends the run for the host.
        DateTime? freqEnd;

        public TextDevice(string serial)
        {
            this.serial = serial;
        }

        public void Serve(Stream input, Stream output)
        {
            var line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                if (line.Length == 0 && b != '$') continue;
                line.Append((char)b);
                if (b != '\n' || !line.ToString().EndsWith("\r\n")) continue;
                string request = line.ToString().TrimEnd('\r', '\n');
                line.Clear();
                DateTime? end = freqEnd;
                string reply = Answer(request);
                if (end <= DateTime.Now && freqEnd == end)
                {
                    freqEnd = null;
                    reply += " #FREQEND";
                }
                Program.Log(request + " -> " + reply);
                if (output == null) continue;
                byte[] bytes = Encoding.ASCII.GetBytes(reply + "\r\n");
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }

        string Answer(string request)
        {
            string command = request.Contains(':') ? request.Substring(0, request.IndexOf(':') + 1) : request;
            switch (command)
            {
                case "$PROTO": return "#PROTO:1.5";
                case "$SRN": return "#SRN:" + serial;
                case "$VERSION:": return "#VERSION:SIM_1.5_1.0.0";
                // Never activated, never blocked.
                case "$STATUS:": return "#STATUS:0;0";
                case "$FR_STATUS": return "#FR_STATUS:" + (Program.Flag("connected") ? 1 : 0) + ";" + (Program.Flag("short") ? 1 : 0);
                case "$ACTIVINFORM:": return "#INFORM:";
                // Every code is refused; the reply must not contain ACTIVATE, #LOCKED or #UNLOCKED.
                case "$ACTIVATE:":
                case "$ACT:":
                case "$LOCK:":
                case "$UNLOCK:":
                case "$INIT_DATA:": return "#ERROR:CODE";
                case "$EEPROM_CLEAN": return "#EEPROM_CLEAN";
                case "$RS": return "#RS";
                case "$NLSURMIUM:": return "#NLSURMIUM:";
                case "$FREQ:": return Freq(request.Substring(command.Length));
            }
            return "#ERROR:CMD";
        }

        /// <summary>"[type ]start end time": all zero stops the run.</summary>
        string Freq(string args)
        {
            var numbers = Regex.Matches(args, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
            if (numbers.Length < 3) return "#ERROR:ARGS";
            if (numbers.All(n => n == 0))
            {
                Program.Log("FreqStop");
                freqEnd = null;
                return "#FREQCANCEL";
            }
            int type = numbers.Length > 3 ? numbers[0] : 0, i = numbers.Length - 3;
            Program.Log("FreqStart type=" + type + " start=" + numbers[i] + " end=" + numbers[i + 1] + " time=" + numbers[i + 2]);
            freqEnd = DateTime.Now.AddSeconds(numbers[i + 2]);
            return "#FREQ:" + args;
        }
    }
}
