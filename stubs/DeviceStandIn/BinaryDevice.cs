// Part of the device stand-in (see Program.cs): answers as a binary-protocol device (iolib's
// v11_BinaryDevice, PlazmatronicBinaryDevice, UltraSoundBinaryDevice, CyvotroPersonalBinaryDevice,
// SensorsBoardBinaryDevice) with iolib's own Packet, CRC16 and Aes, per DEVICE.md §2, §4.
// Requests flagged encrypted are decrypted with the session key set by command 20 (derived with
// the dclib stand-in's key and salt, as the host derives it); a request whose CRC16 does not match
// its plaintext data gets ERR_CRC. Replies are plaintext. Unknown commands get ERR_NOT_CMD.
using iolib;
using iolib.Cryptography;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    class BinaryDevice
    {
        readonly DeviceDescription.InterfaceType type;
        readonly string serial;
        readonly byte version;
        byte[] sessionKey;
        TimeSpan clockOffset;
        bool freqRunning, plazmaRunning, ultraSoundRunning;
        // A generator's run ends by itself after its time (seconds).
        DateTime freqEnd;
        readonly List<string> plazmaTasks = new List<string>();
        readonly HashSet<string> sensors = new HashSet<string>();
        byte spectrometerLeds;

        public BinaryDevice(DeviceDescription.InterfaceType type, string serial)
        {
            this.type = type;
            this.serial = serial;
            switch (type)
            {
                case DeviceDescription.InterfaceType.BinaryPlazma: version = 9; break;
                case DeviceDescription.InterfaceType.BinaryUltraSound: version = 13; break;
                case DeviceDescription.InterfaceType.BinaryPersonal: version = 7; break;
                case DeviceDescription.InterfaceType.BinaryUlrasoundDebug: version = 15; break;
                default: version = 11; break;
            }
        }

        public void Serve(Stream input, Stream output)
        {
            while (true)
            {
                byte[] head = Read(input, Packet.HeadSize);
                if (head == null) return;
                var request = new Packet();
                request.FillHead(head);
                int length = request.IsEncrypted ? (request.Size + 15) / 16 * 16 : request.Size;
                byte[] data = length == 0 ? null : Read(input, length);
                if (length > 0 && data == null) return;

                byte rc;
                byte[] reply = null;
                string text;
                if (request.IsEncrypted && data != null)
                    data = sessionKey == null ? null : Decrypt(data, request.Size);
                ushort crc = data == null ? (ushort)0 : CRC16.Calculate(data);
                if ((data == null && request.Size != 0) || request.DataBlockCrc != crc)
                {
                    rc = Packet.ERR_CRC;
                    text = "Cmd " + request.Command + " CRC mismatch";
                }
                else
                {
                    rc = Answer(request.Command, data ?? new byte[0], out reply, out text);
                }
                Program.Log(text + " -> " + rc);
                if (output == null) continue;
                var answer = new Packet
                {
                    Size = (ushort)(reply?.Length ?? 0),
                    Version = version,
                    Command = request.Command,
                    DataBlockCrc = reply == null ? (ushort)0 : CRC16.Calculate(reply),
                    ResultCode = rc,
                    DataBlock = reply
                };
                byte[] bytes = answer.GetBytes();
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }

        static byte[] Read(Stream input, int count)
        {
            var buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int n = input.Read(buffer, done, count - done);
                if (n <= 0) return null;
                done += n;
            }
            return buffer;
        }

        byte[] Decrypt(byte[] data, int size)
        {
            var plain = new byte[data.Length];
            var block = new byte[16];
            for (int i = 0; i < data.Length; i += 16)
            {
                Aes.Decrypt(data.Skip(i).Take(16).ToArray(), sessionKey, 256, block);
                block.CopyTo(plain, i);
            }
            return plain.Take(size).ToArray();
        }

        byte Answer(byte cmd, byte[] data, out byte[] reply, out string text)
        {
            reply = null;
            text = "Cmd " + cmd + " " + BitConverter.ToString(data);
            // Codes shared by every binary type.
            switch (cmd)
            {
                case Packet.CMD_ECHO: text = "Echo"; return Packet.ERR_OK;
                case Packet.CMD_VERSION: text = "GetVersion"; reply = Encoding.ASCII.GetBytes("SIM_" + type + "_1.0"); return Packet.ERR_OK;
                case Packet.CMD_SERIAL: text = "GetSerial"; reply = Encoding.ASCII.GetBytes(serial); return Packet.ERR_OK;
            }
            switch (type)
            {
                case DeviceDescription.InterfaceType.BinaryPlazma: return Plazma(cmd, data, ref reply, ref text);
                case DeviceDescription.InterfaceType.BinaryUltraSound: return UltraSound(cmd, data, ref reply, ref text);
                case DeviceDescription.InterfaceType.BinaryPersonal: return Personal(cmd, data, ref reply, ref text);
                case DeviceDescription.InterfaceType.BinaryUlrasoundDebug: return SensorsBoard(cmd, data, ref reply, ref text);
                default: return Freq(cmd, data, ref reply, ref text);
            }
        }

        /// <summary>Status bytes 0 and 1 of DeviceStatus: never active, blocked or unlimited.</summary>
        byte[] Status()
        {
            return new byte[]
            {
                (byte)((Program.Flag("connected") ? 0x04 : 0) | (Program.Flag("short") ? 0x08 : 0)),
                (byte)((Program.Flag("phones") ? 0x02 : 0) | (freqRunning && DateTime.Now < freqEnd ? 0x04 : 0))
            };
        }

        byte Freq(byte cmd, byte[] data, ref byte[] reply, ref string text)
        {
            switch (cmd)
            {
                case Packet.CommandID.SetAesKey:
                    if (data.Length != 32) return Packet.ERR_ARGS;
                    sessionKey = Aes.GenerateKey(data, CyvotroAes.GetAesKey(), Encoding.ASCII.GetBytes(serial), CyvotroAes.GetAesDefaultSalt());
                    text = "SetAesKey";
                    return Packet.ERR_OK;
                case Packet.CMD_STATUS: text = "GetStatus"; reply = Status(); return Packet.ERR_OK;
                case Packet.CommandID.GetActInfo: text = "GetActivationInfo"; return Packet.ERR_OK;
                case Packet.CommandID.Activate: text = "Activate refused"; return Packet.ERR_ARGS;
                case Packet.CommandID.Lock: text = "Block refused"; return Packet.ERR_ARGS;
                case Packet.CommandID.Init: text = "InitCodes refused"; return Packet.ERR_ARGS;
                case Packet.CommandID.SysClear: text = "MemoryClean"; return Packet.ERR_OK;
                case Packet.CommandID.Restart: text = "Restart"; freqRunning = false; return Packet.ERR_OK;
                case Packet.CommandID.SetDateTime: return SetClock(data, ref text);
                case Packet.CommandID.GetDateTime: reply = Clock(ref text); return Packet.ERR_OK;
                case Packet.CommandID.MivolorMode:
                    if (data.Length != 1) return Packet.ERR_ARGS;
                    text = "Mivolor " + (data[0] == 1 ? "on" : "off");
                    return Packet.ERR_OK;
                case Packet.CommandID.Measure:
                    if (!Program.Flag("phones")) return Packet.ERR_ARGS;
                    text = "Measure";
                    reply = new[] { (byte)new Random().Next(0, 256) };
                    return Packet.ERR_OK;
                case Packet.CommandID.FreqControl:
                    if (data.Length != 14) return Packet.ERR_ARGS;
                    if (data[0] == 0x03)
                    {
                        freqRunning = true;
                        freqEnd = DateTime.Now.AddSeconds(BitConverter.ToInt32(data, 10));
                        text = "FreqStart type=" + data[1] + " start=" + BitConverter.ToInt32(data, 2) + " end=" + BitConverter.ToInt32(data, 6) + " time=" + BitConverter.ToInt32(data, 10);
                        return Packet.ERR_OK;
                    }
                    if (data[0] == 0x02)
                    {
                        freqRunning = false;
                        text = "FreqStop";
                        return Packet.ERR_OK;
                    }
                    return Packet.ERR_ARGS;
            }
            return Packet.ERR_NOT_CMD;
        }

        byte SetClock(byte[] data, ref string text)
        {
            if (data.Length != 6) return Packet.ERR_ARGS;
            var time = new DateTime(BitConverter.ToInt16(data, 2), data[1], data[0], data[4], data[5], 0);
            clockOffset = time - DateTime.Now;
            text = "SetSystemTime " + time.ToString("yyyy-MM-dd HH:mm");
            return Packet.ERR_OK;
        }

        byte[] Clock(ref string text)
        {
            var now = DateTime.Now + clockOffset;
            text = "GetSystemTime";
            var year = BitConverter.GetBytes((ushort)now.Year);
            return new byte[] { (byte)now.Day, (byte)now.Month, year[0], year[1], (byte)now.Hour, (byte)now.Minute };
        }

        /// <summary>A plasma task: start i32, end i32, time i16, distance u8, name ending in 0x0A.</summary>
        byte AddTask(byte[] data, ref string text)
        {
            if (data.Length < 12 || data[data.Length - 1] != 0x0A) return Packet.ERR_ARGS;
            string task = "start=" + BitConverter.ToInt32(data, 0) + " end=" + BitConverter.ToInt32(data, 4) + " time=" + BitConverter.ToInt16(data, 8)
                + " distance=" + data[10] + " name=" + Encoding.GetEncoding("windows-1251").GetString(data, 11, data.Length - 12);
            plazmaTasks.Add(task);
            text = "PlazmaTask " + task;
            return Packet.ERR_OK;
        }

        byte TaskListCommand(byte[] data, bool toggle, ref string text)
        {
            if (data.Length < 1 || data[0] != Packet.A5 || (toggle && data.Length != 2)) return Packet.ERR_ARGS;
            if (toggle)
            {
                plazmaRunning = data[1] == 1 && plazmaTasks.Count > 0;
                text = "PlazmaToggle " + (data[1] == 1 ? "start" : "stop") + " tasks=" + plazmaTasks.Count;
                return data[1] == 1 && plazmaTasks.Count == 0 ? Packet.ERR_ARGS : Packet.ERR_OK;
            }
            plazmaTasks.Clear();
            plazmaRunning = false;
            text = "PlazmaClear";
            return Packet.ERR_OK;
        }

        static bool IsA5(byte[] data)
        {
            return data.Length == 1 && data[0] == Packet.A5;
        }

        byte Plazma(byte cmd, byte[] data, ref byte[] reply, ref string text)
        {
            switch (cmd)
            {
                // b0 0x04 running; b1 0x10 (active) and b2 0x08 (unlimited), 0x10 (blocked) stay clear.
                case Packet.CMD_PLAZMA_STATUS: text = "GetStatus"; reply = new byte[] { (byte)(plazmaRunning ? 0x04 : 0), 0, 0 }; return Packet.ERR_OK;
                case Packet.CMD_PLAZMA_ACTIVEINFO: text = "GetActivationInfo"; return Packet.ERR_OK;
                case Packet.CMD_PLAZMA_ACTIVATE: text = "Activate refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_BLOCK: text = "Block refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_SETSERIAL: text = "InitCodes serial refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_SETACTIVE_CODES: text = "InitCodes codes refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_SETDATETIME: return SetClock(data, ref text);
                case Packet.CMD_PLAZMA_GETDATETIME: reply = Clock(ref text); return Packet.ERR_OK;
                case Packet.CMD_PLAZMA_MEMORY_CLEAN: text = "MemoryClean"; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_RESTART: text = "Restart"; plazmaRunning = false; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_PLAZMA_ADDTASK: return AddTask(data, ref text);
                case Packet.CMD_PLAZMA_CLEARTASK: return TaskListCommand(data, false, ref text);
                case Packet.CMD_PLAZMA_TOGGLETASK: return TaskListCommand(data, true, ref text);
            }
            return Packet.ERR_NOT_CMD;
        }

        byte Personal(byte cmd, byte[] data, ref byte[] reply, ref string text)
        {
            switch (cmd)
            {
                case Packet.CMD_PERSONAL_SET_SERIAL: text = "InitCodes serial refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PERSONAL_SET_ACTIVATE_CODE: text = "InitCodes code refused"; return Packet.ERR_ARGS;
                case Packet.CMD_PERSONAL_MEMORY_CLEAN: text = "MemoryClean"; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_PERSONAL_RESTART: text = "Restart"; plazmaRunning = false; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_CALIBRATE: text = "Calibrate"; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_PERSONAL_ADDTASK: return AddTask(data, ref text);
                case Packet.CMD_PERSONAL_CLEARTASK: return TaskListCommand(data, false, ref text);
                case Packet.CMD_PERSONAL_TOGGLETASK: return TaskListCommand(data, true, ref text);
            }
            return Packet.ERR_NOT_CMD;
        }

        byte UltraSound(byte cmd, byte[] data, ref byte[] reply, ref string text)
        {
            switch (cmd)
            {
                case Packet.CMD_STATUS: text = "GetStatus"; reply = Status(); return Packet.ERR_OK;
                case Packet.CMD_INITCODES: text = "InitCodes refused"; return Packet.ERR_ARGS;
                case Packet.CMD_MEMORY_CLEAN: text = "MemoryClean"; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_RESTART: text = "Restart"; ultraSoundRunning = false; return Packet.ERR_OK;
                case Packet.CMD_ULTRASOUND_TOGGLEWORK:
                    if (data.Length != 7 || data[0] > 1) return Packet.ERR_ARGS;
                    ultraSoundRunning = data[0] == 1;
                    text = "UltraSound " + (ultraSoundRunning ? "start" : "stop") + " freq=" + BitConverter.ToUInt32(data, 1) + " cycle=" + BitConverter.ToUInt16(data, 5);
                    return Packet.ERR_OK;
            }
            return Packet.ERR_NOT_CMD;
        }

        /// <summary>A sensors-board toggle "[A5, 1 start / 0 stop]".</summary>
        byte Toggle(string sensor, byte[] data, ref string text)
        {
            if (data.Length != 2 || data[0] != Packet.A5 || data[1] > 1) return Packet.ERR_ARGS;
            if (data[1] == 1) sensors.Add(sensor); else sensors.Remove(sensor);
            text = sensor + " " + (data[1] == 1 ? "start" : "stop");
            return Packet.ERR_OK;
        }

        byte SensorsBoard(byte cmd, byte[] data, ref byte[] reply, ref string text)
        {
            byte rc;
            switch (cmd)
            {
                case Packet.CMD_INITCODES: text = "InitCodes refused"; return Packet.ERR_ARGS;
                case Packet.CMD_SENSORSBOARD_ACTIVATE: text = "Activate refused"; return Packet.ERR_ARGS;
                case Packet.CMD_MEMORY_CLEAN: text = "MemoryClean"; return IsA5(data) ? Packet.ERR_OK : Packet.ERR_ARGS;
                case Packet.CMD_RESTART: text = "Restart"; sensors.Clear(); spectrometerLeds = 0; return Packet.ERR_OK;
                case Packet.CMD_STATUS:
                    // DeviceStatusSensorsBoard: b0 0x01 fingerprint, 0x10 temperature, 0x20 humidity,
                    // 0x80 spectrometer (0x40 active stays clear); b1 0x02 ECG, 0x04 SGR.
                    text = "GetStatus";
                    reply = new byte[]
                    {
                        (byte)((sensors.Contains("Fingerprint") ? 0x01 : 0) | (sensors.Contains("Temperature") ? 0x10 : 0) | (sensors.Contains("Humidity") ? 0x20 : 0) | (spectrometerLeds != 0 ? 0x80 : 0)),
                        (byte)((sensors.Contains("Ecg") ? 0x02 : 0) | (sensors.Contains("Sgr") ? 0x04 : 0))
                    };
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_INITDEVICE: return Toggle("Init", data, ref text);
                case Packet.CMD_SENSORSBOARD_TOGGLEFINGERPRINT: return Toggle("Fingerprint", data, ref text);
                case Packet.CMD_SENSORSBOARD_GETFINGERPRINTDATA:
                    if (data.Length != 4 || !sensors.Contains("Fingerprint")) return Packet.ERR_ARGS;
                    int block = BitConverter.ToInt32(data, 0);
                    text = "FingerprintImage block=" + block;
                    // [block][blocks u16][size u16][0 u16], 16 image bytes, 2 trailing bytes.
                    reply = new byte[] { (byte)block, 4, 0, 16, 0, 0, 0 }.Concat(Enumerable.Range(0, 16).Select(i => (byte)(block * 16 + i))).Concat(new byte[2]).ToArray();
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_TOGGLETEMPERATURE:
                    rc = Toggle("Temperature", data, ref text);
                    if (rc == Packet.ERR_OK && data[1] == 0) reply = new byte[4].Concat(BitConverter.GetBytes((short)366)).ToArray();
                    return rc;
                case Packet.CMD_SENSORSBOARD_TOGGLEHUMIDITY:
                    rc = Toggle("Humidity", data, ref text);
                    if (rc == Packet.ERR_OK && data[1] == 0) reply = new byte[] { 0, 0, 45 };
                    return rc;
                case Packet.CMD_SENSORSBOARD_SETUPPULSE:
                    if (data.Length != 3) return Packet.ERR_ARGS;
                    text = "SetupPulse background=" + data[0] + " measure=" + data[1] + " power=" + data[2];
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_GETPULSEANDOXY:
                    if (data.Length != 2 || data[0] != Packet.A5 || data[1] > 2) return Packet.ERR_ARGS;
                    text = "PulseAndOxy mode=" + data[1];
                    reply = new byte[] { data[1], (byte)(data[1] == 1 ? 72 : data[1] == 2 ? 98 : 0) };
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_TOGGLESPECTROMETR:
                    if (data.Length != 11) return Packet.ERR_ARGS;
                    spectrometerLeds = data[0] == 1 ? data[1] : (byte)0;
                    text = "Spectrometer " + (data[0] == 1 ? "start" : "stop") + " leds=" + data[1] + " power=" + data[2];
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_GETSPECTROMETRDATA:
                    // [0][0 u16][size i16][0][0], then [ledId][3 raw bytes] per LED switched on.
                    text = "SpectrometerData";
                    var samples = Enumerable.Range(0, 8).Where(i => (spectrometerLeds & (1 << i)) != 0).SelectMany(i => new byte[] { (byte)i, (byte)(i * 10), 1, 0 }).ToArray();
                    reply = new byte[] { 0, 0, 0 }.Concat(BitConverter.GetBytes((short)samples.Length)).Concat(new byte[2]).Concat(samples).ToArray();
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_TOGGLEFREQ:
                    // [0 start / 1 stop i32][freq i32][cycle i32]
                    if (data.Length != 12 || (uint)BitConverter.ToInt32(data, 0) > 1) return Packet.ERR_ARGS;
                    freqRunning = BitConverter.ToInt32(data, 0) == 0;
                    text = "ToggleFreq " + (freqRunning ? "start" : "stop") + " freq=" + BitConverter.ToInt32(data, 4) + " cycle=" + BitConverter.ToInt32(data, 8);
                    reply = new byte[6];
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_TOGGLEECGCGR:
                    if (data.Length != 3 || data[0] > 2) return Packet.ERR_ARGS;
                    bool wasSgr = sensors.Contains("Sgr");
                    sensors.Remove("Ecg");
                    sensors.Remove("Sgr");
                    if (data[0] != 0) sensors.Add(data[0] == 1 ? "Ecg" : "Sgr");
                    text = (data[0] == 0 ? "EcgSgr stop" : data[0] == 1 ? "Ecg start" : "Sgr start") + " freq=" + BitConverter.ToInt16(data, 1);
                    // Stopping an SGR run answers Min, Max, Avr of the signal.
                    if (data[0] == 0 && wasSgr) reply = Wave(60).Min().ToBytes().Concat(Wave(60).Max().ToBytes()).Concat(((short)Wave(60).Average(x => x)).ToBytes()).ToArray();
                    return Packet.ERR_OK;
                case Packet.CMD_SENSORSBOARD_GETRAWECG:
                    // [0][0 u16][size i16 bytes], then the samples; none unless ECG runs.
                    text = "RawEcg";
                    var ecg = sensors.Contains("Ecg") ? Wave(50) : new short[0];
                    reply = new byte[] { 0, 0, 0 }.Concat(((short)(ecg.Length * 2)).ToBytes()).Concat(ecg.SelectMany(x => x.ToBytes())).ToArray();
                    return Packet.ERR_OK;
            }
            return Packet.ERR_NOT_CMD;
        }

        static short[] Wave(int count)
        {
            return Enumerable.Range(0, count).Select(i => (short)(512 + 300 * Math.Sin(i * 2 * Math.PI / 25))).ToArray();
        }
    }

    static class ShortBytes
    {
        public static byte[] ToBytes(this short value) => BitConverter.GetBytes(value);
    }
}
