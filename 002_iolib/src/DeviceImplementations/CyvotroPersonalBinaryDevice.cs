/*
 * Speaks the binary protocol to the personal device through the base class, with fixed serial
 * settings and protocol version 7. Its command set covers the serial number, the activation code,
 * memory clearing, restart, calibration and a task list. Tasks are added one at a time with
 * SetPlazmaTask, cleared with ClearPlazmaTaskList and started or stopped with TogglePlazmaWork.
 * Status, time and activation queries are answered locally with fixed values and send nothing.
 * Failures either throw InvalidOperationException or come back as false, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.IO;
using System.Linq;
using System.Text;

namespace iolib.DeviceImplementations
{
    class CyvotroPersonalBinaryDevice : BasicBinaryDevice, ICyvotroDevice
    {
        public bool IsMedical { get; protected set; }

        /// <summary>
        /// The base constructor sets Packet.AutoFillVersion to 11 first, and this line then sets it
        /// to 7. Because the field is static, every Packet built afterwards in the process, for any
        /// device, carries version 7 until another constructor changes it.
        /// </summary>
        public CyvotroPersonalBinaryDevice(DeviceDescription deviceDesc) : base(deviceDesc)
        {
            IsMedical = false;
            Packet.AutoFillVersion = 7;
        }

        /// <summary>
        /// The base Open reads these values: 1,000,000 baud, 8 data bits, odd parity and two stop
        /// bits. The 10-second timeouts also bound the base ReadBytes wait.
        /// </summary>
        protected override void SetPortConfig()
        {
            this.ReadTimeout = 10000;
            this.WriteTimeout = 10000;
            this.DataBits = 8;
            this.StopBits = StopBits.Two;
            this.Parity = Parity.Odd;
            this.BaudRate = 1000000;
        }

        public void Write(byte[] buffer)
        {
            this.WriteBytes(buffer);
        }

        /// <summary>
        /// Hides the base GetStatus without asking the device: the two zero bytes start every flag
        /// false, and then IsActive is set true. The base class's own splash poller still binds to
        /// the base version, which sends CMD_STATUS.
        /// </summary>
        public DeviceStatus GetStatus()
        {
            return new DeviceStatus(new byte[2])
            {
                IsActive = true,
                IsBlocked = false
            };
        }

        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            return new ActivationInfo[0];
        }

        public bool Activate(string activationCode)
        {
            return false;
        }

        public bool Block(bool block, string unblockCode)
        {
            return false;
        }

        public void InitMivolor()
        {

        }

        public void FinishMivolor()
        {

        }

        public byte WriteMeasureCommand()
        {
            return 0;
        }

        public void ToggleUltraSoundWork(bool start, int freq, Int16 cycle)
        {
        }

        public string GetVersion()
        {
            // A reply with Size 0 leaves DataBlock null, and Encoding.GetString then throws
            // ArgumentNullException.
            var packet = ProcessCommand(Packet.CMD_VERSION, null);
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return Encoding.ASCII.GetString(packet.DataBlock);
        }

        public string GetSerial()
        {
            var packet = ProcessCommand(Packet.CMD_SERIAL, null);
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return Encoding.ASCII.GetString(packet.DataBlock);
        }
        /// <summary>
        /// Sends the same command as GetSerial and returns the raw bytes without ASCII decoding.
        /// </summary>
        public byte[] GetSerialBytes()
        {
            var packet = ProcessCommand(Packet.CMD_SERIAL, null);
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return packet.DataBlock;
        }

        /// <summary>
        /// The version comes from the echo reply's header byte, not its data: a reply stamped 7
        /// gives 7.0.
        /// </summary>
        public Version GetProtocolVersion()
        {
            var packet = ProcessCommand(Packet.CMD_ECHO, null);
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return new Version(packet.Version, 0);
        }

        public DateTime GetSystemTime()
        {
            return DateTime.Now;
        }

        public bool SetSystemTime(DateTime time)
        {
            return true;
        }

        public bool MemoryClean()
        {
            // Reports failure as false instead of throwing; the single A5 byte is the command's
            // argument.
            var packet = ProcessCommand(Packet.CMD_PERSONAL_MEMORY_CLEAN, new byte[] { Packet.A5 });
            return packet.ResultCode == Packet.ERR_OK;
        }

        public bool InitCodes(string serial, string[] activationCodes, string unblockCode)
        {
            // Exactly one activation code is accepted, and unblockCode is not sent. The serial is
            // set before the code, and a failed first step throws before the second is sent.
            if (activationCodes.Length != 1) throw new InvalidOperationException();
            var packet = ProcessCommand(Packet.CMD_PERSONAL_SET_SERIAL, Encoding.ASCII.GetBytes(serial));
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            var packet2 = ProcessCommand(Packet.CMD_PERSONAL_SET_ACTIVATE_CODE, Encoding.ASCII.GetBytes(activationCodes[0]));
            if (packet2.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return true;
        }

        public bool Restart()
        {
            var packet = ProcessCommand(Packet.CMD_PERSONAL_RESTART, new byte[] { Packet.A5 });
            return packet.ResultCode == Packet.ERR_OK;
        }

        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        {
            return 0;
        }

        public void SetPlazmaTask(int freqStart, int freqEnd, Int16 time, byte distance, string name)
        {
            // BitConverter uses host byte order, so on a little-endian host freqStart 1000 becomes
            // E8 03 00 00.
            byte[] freqStartBytes = BitConverter.GetBytes(freqStart);
            byte[] freqEndBytes = BitConverter.GetBytes(freqEnd);
            byte[] timeBytes = BitConverter.GetBytes(time);
            byte[] nameBytes = EncodeString(name);
            // The payload is 4 bytes start, 4 bytes end, 2 bytes time and 1 byte distance, then
            // the name and its 0x0A terminator. A name "ab" gives 11 + 2 + 1 = 14 bytes.
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(freqStartBytes, 0, freqStartBytes.Length);
                stream.Write(freqEndBytes, 0, freqEndBytes.Length);
                stream.Write(timeBytes, 0, timeBytes.Length);
                stream.WriteByte(distance);
                stream.Write(nameBytes, 0, nameBytes.Length);
                var packet = ProcessCommand(Packet.CMD_PERSONAL_ADDTASK, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Writes one byte per character. A character in the table below becomes its mapped byte;
        /// any other becomes the first byte of its windows-1251 encoding. A 0x0A byte ends the
        /// string.
        /// </summary>
        private byte[] EncodeString(string name)
        {
            var encoder = Encoding.GetEncoding("windows-1251");
            var dict = new Dictionary<Int16, Byte>()
            {                
                {Convert.ToInt16('ý'), 0x7F },
                {Convert.ToInt16('á'), 0x86 },
                {Convert.ToInt16('ó'), 0x87 },
                {Convert.ToInt16('í'), 0x88 },
                {Convert.ToInt16('ú'), 0x8D },
                {Convert.ToInt16('é'), 0x8F },

                {Convert.ToInt16('ň'), 0x90 },
                {Convert.ToInt16('č'), 0x83 },
                {Convert.ToInt16('ř'), 0x91 },
                {Convert.ToInt16('š'), 0x92 },
                {Convert.ToInt16('ů'), 0x98 },
                {Convert.ToInt16('ž'), 0x9D },

                {Convert.ToInt16('ñ'), 0x95 },
                {Convert.ToInt16('ď'), 0xA5 },
                {Convert.ToInt16('ť'), 0xA6 },
                {Convert.ToInt16('ś'), 0x40 },
                {Convert.ToInt16('ć'), 0x7B },
                {Convert.ToInt16('ł'), 0x7D },

                {Convert.ToInt16('ą'), 0x89 },
                {Convert.ToInt16('ę'), 0x8A },
                {Convert.ToInt16('ń'), 0x8B },
                {Convert.ToInt16('ż'), 0x93 },
                {Convert.ToInt16('ź'), 0x94 },
                {Convert.ToInt16('ě'), 0x99 },
                {Convert.ToInt16('Č'), 0x81 },

                {Convert.ToInt16('Í'), 0x80 },
                {Convert.ToInt16('Ě'), 0x82 },
                {Convert.ToInt16('Ó'), 0x84 },
                {Convert.ToInt16('Á'), 0x85 },
                {Convert.ToInt16('Ž'), 0x8C },
                {Convert.ToInt16('Š'), 0x8E },

                {Convert.ToInt16('Ř'), 0x9A },
                {Convert.ToInt16('É'), 0x9C },
                {Convert.ToInt16('Ý'), 0x9E },
                {Convert.ToInt16('Ů'), 0x9F },
                {Convert.ToInt16('Ł'), 0x96 },
                {Convert.ToInt16('Ú'), 0x97 },

                {Convert.ToInt16('Ż'), 0xA3 },
                {Convert.ToInt16('Ą'), 0xA7 },
                {Convert.ToInt16('Ę'), 0xA4 },

                {Convert.ToInt16('Ś'), 0x7E },
                {Convert.ToInt16('Ź'), 0xA9 },
                {Convert.ToInt16('Ć'), 0xA1 },
            };
            using (var stream = new MemoryStream())
            {
                foreach (var c in name)
                {
                    // The key is the character's UTF-16 code unit read back as Int16, which on
                    // little-endian hosts equals the Convert.ToInt16 keys of the table.
                    var val = BitConverter.ToInt16(Encoding.Unicode.GetBytes(new char[] { c }), 0);
                    if (dict.ContainsKey(val))
                        stream.WriteByte(dict[val]);
                    else
                        stream.Write(encoder.GetBytes(new char[] { c }), 0, 1);                    
                }
                stream.WriteByte(0x0A);
                return stream.ToArray();
            }
        }

        public void FreqStart(byte freqType, int freqStart, int freqEnd, int time)
        {

        }

        public void FreqStop()
        {
        }

        public void ClearPlazmaTaskList()
        {
            var packet = ProcessCommand(Packet.CMD_PERSONAL_CLEARTASK, new byte[] { Packet.A5 });
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
        }

        public void TogglePlazmaWork(bool start)
        {
            // The second byte selects start (1) or stop (0).
            var packet = ProcessCommand(Packet.CMD_PERSONAL_TOGGLETASK, new byte[] { Packet.A5, (byte)(start ? 0x01 : 0x00) });
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
        }

        public bool Calibrate()
        {
            // Like MemoryClean, returns false on any non-OK result instead of throwing.
            var packet = ProcessCommand(Packet.CMD_CALIBRATE, new byte[] { Packet.A5 });
            return packet.ResultCode == Packet.ERR_OK;
        }
    }
}
