/*
 * Drives a serial device that keeps a list of frequency tasks, each with a start and end
 * frequency, a time, a distance and a name. Every exchange goes through the base class's
 * ProcessCommand, which sends a command number with an optional payload and returns a reply Packet
 * with a ResultCode and a DataBlock. Outgoing payloads are built byte by byte. Dates are packed as
 * day, month, two year bytes, hour and minute, and integers go in host byte order through
 * BitConverter. Replies are decoded at fixed offsets. A non-zero result becomes false in the
 * methods that return bool and InvalidOperationException in the status, info, time and task
 * methods. Interface members this device does not handle throw without sending anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace iolib.DeviceImplementations
{
    internal class PlazmatronicBinaryDevice : BasicBinaryDevice, ICyvotroDevice
    {
        /// <summary>
        /// Set to false in the constructor and not changed anywhere else in this class.
        /// </summary>
        public bool IsMedical { get; protected set; }

        public PlazmatronicBinaryDevice(DeviceDescription deviceDesc) : base(deviceDesc)
        {
            IsMedical = false;
            // AutoFillVersion is 9 here, 15 in SensorsBoardBinaryDevice and 13 in
            // UltraSoundBinaryDevice. GetProtocolVersion reads the Version of a reply, not this
            // value.
            Packet.AutoFillVersion = 9;
        }

        /// <summary>
        /// Timeouts of 500, 8 data bits, two stop bits and odd parity, the same as the other two
        /// device classes; only the baud rate differs.
        /// </summary>
        protected override void SetPortConfig()
        {
            ReadTimeout = 500;
            WriteTimeout = 500;
            DataBits = 8;
            StopBits = StopBits.Two;
            Parity = Parity.Odd;

            // 8,000,000 baud, eight times the 1,000,000 used by the sensors-board and ultrasound
            // classes.
            BaudRate = 8000000;
        }

        /// <summary>
        /// Hands the bytes to the base class's WriteBytes, bypassing ProcessCommand, so no result
        /// code is checked here.
        /// </summary>
        public void Write(byte[] buffer)
        {
            WriteBytes(buffer);
        }

        /// <summary>
        /// Sends command 0x0E with no payload and turns single bits of the first three reply bytes
        /// into flags: bit 2 of byte 0, bit 4 of byte 1, and bits 3 and 4 of byte 2. For example, a
        /// DataBlock starting 0x04, 0x10, 0x08 gives IsFreqRunning, IsActive and IsUnlimitedMode
        /// true and IsBlocked false. A reply shorter than three bytes makes the indexing throw
        /// IndexOutOfRangeException.
        /// </summary>
        public DeviceStatus GetStatus()
        {
            Packet returnPacket = ProcessCommand(0x0E, null);
            if (returnPacket.ResultCode != 0)
                throw new InvalidOperationException();
            return new DeviceStatus(new byte[2])
                       {
                           IsFreqRunning = (returnPacket.DataBlock[0x00] & (1 << 2)) > 0,
                           IsActive =  (returnPacket.DataBlock[0x01] & (1 << 4)) > 0,
                           IsUnlimitedMode =  (returnPacket.DataBlock[0x02] & (1 << 3)) > 0,
                           IsBlocked = (returnPacket.DataBlock[0x02] & (1 << 4)) > 0
                       };
        }

        /// <summary>
        /// Sends command 0x12 and splits the reply into 7-byte records. Byte 0 is the index, bytes
        /// 1 and 2 are day and month, bytes 3 and 4 are the year as an Int16 in host byte order,
        /// byte 5 is the hour and byte 6 the minute; seconds are set to 0. A null DataBlock returns
        /// null, an empty one gives an empty array, and a length that is not a multiple of 7
        /// throws.
        /// </summary>
        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            Packet returnPacket = ProcessCommand(0x12, null);
            if (returnPacket.ResultCode != 0)
                throw new InvalidOperationException();

            if (returnPacket.DataBlock == null)
                return null;
            if (returnPacket.DataBlock.Length % 7 != 0)
                throw new InvalidOperationException();

            // For example, a 21-byte reply gives 3 records, copied from offsets 0, 7 and 14.
            int codesCount = returnPacket.DataBlock.Length/7;
            var result = new ActivationInfo[codesCount];
            for (int codeIndex = 0; codeIndex < codesCount; codeIndex++)
            {
                byte[] tempArray = new byte[7];
                Array.Copy(returnPacket.DataBlock, 7*codeIndex, tempArray, 0, 7);
                // A record holding an impossible value, such as month 0 or minute 60, makes the
                // DateTime constructor throw ArgumentOutOfRangeException.
                result[codeIndex] = new ActivationInfo()
                                        {
                                            Index = tempArray[0],
                                            Date =
                                                new DateTime(BitConverter.ToInt16(tempArray, 3), tempArray[2], tempArray[1],
                                                             tempArray[5], tempArray[6], 0)
                                        };
            }
            return result;
        }

        /// <summary>
        /// Sends command 0x11 with the six ASCII code bytes followed by the current time, 12 bytes
        /// in all. The time uses the same day, month, year, hour and minute layout that
        /// SetSystemTime sends and GetActivationInfo reads back.
        /// </summary>
        public bool Activate(string activationCode)
        {
            if (string.IsNullOrEmpty(activationCode) || activationCode.Length != 6)
                throw new InvalidOperationException();
            // DateTime.Now is local time, so the stamp follows the host's time zone.
            DateTime time = DateTime.Now;
            byte[] tempArray = Encoding.ASCII.GetBytes(activationCode);
            // The year is cast to UInt16 and split into two bytes in host byte order, low byte
            // first on little-endian machines.
            byte[] tempArray_2 = BitConverter.GetBytes((UInt16)time.Year);
            byte[] tempArray_3 = new byte[] { (byte)time.Day, (byte)time.Month,
                                           tempArray_2[0], tempArray_2[1],
                                           (byte)time.Hour, (byte)time.Minute };
            byte[] dataBlock = new byte[tempArray.Length + tempArray_3.Length];
            tempArray.CopyTo(dataBlock, 0);
            tempArray_3.CopyTo(dataBlock, tempArray.Length);

            // A device refusal comes back as false, while a wrong code length throws before
            // anything is sent.
            Packet resultCodePacket = ProcessCommand(0x11, dataBlock);
            return resultCodePacket.ResultCode == 0;
        }

        /// <summary>
        /// When unblocking, the code must be exactly 10 characters; when blocking its length is not
        /// checked. The payload is the ASCII code bytes followed by one flag byte, 1 to block and 0
        /// to unblock, so a 10-character code gives 11 bytes sent with command 0x15.
        /// </summary>
        public bool Block(bool block, string unblockCode)
        {
            if (!block)
                if (string.IsNullOrEmpty(unblockCode) || unblockCode.Length != 10)
                    throw new InvalidOperationException();
            byte[] temp = Encoding.ASCII.GetBytes(unblockCode);
            byte[] cmdData = new byte[temp.Length + 1];
            temp.CopyTo(cmdData, 0);
            cmdData[cmdData.Length - 1] = (byte)(block ? 1 : 0);
            Packet resultCodePacket = ProcessCommand(0x15, cmdData);
            return resultCodePacket.ResultCode == 0;
        }

        /// <summary>
        /// InitMivolor through ToggleUltraSoundWork all throw InvalidOperationException without
        /// contacting the device. That is the same exception type a failed command raises, so
        /// callers cannot tell the two apart by type.
        /// </summary>
        public void InitMivolor()
        {
            throw new InvalidOperationException();
        }

        public void FinishMivolor()
        {
            throw new InvalidOperationException();
        }

        public byte WriteMeasureCommand()
        {
            throw new InvalidOperationException();
        }

        public void FreqStart(byte freqType, int freqStart, int freqEnd, int time)
        {
            throw new InvalidOperationException();
        }

        public void FreqStop()
        {
            throw new InvalidOperationException();
        }

        public void ToggleUltraSoundWork(bool start, int freq, short cycle)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Every byte of the DataBlock becomes one character, so any trailing bytes the reply holds
        /// end up in the string.
        /// </summary>
        public string GetVersion()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_VERSION, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();

            return System.Text.Encoding.ASCII.GetString(returnPacket.DataBlock);
        }

        public string GetSerial()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SERIAL, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return System.Text.Encoding.ASCII.GetString(returnPacket.DataBlock);
        }

        /// <summary>
        /// Same command as GetSerial, but returns the DataBlock array of the reply instead of
        /// decoding it as ASCII.
        /// </summary>
        public byte[] GetSerialBytes()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SERIAL, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return returnPacket.DataBlock;
        }

        /// <summary>
        /// Sends CMD_ECHO with no payload and takes the Version field of the reply Packet as the
        /// major number with minor 0, so a reply Version of 9 gives 9.0.
        /// </summary>
        public Version GetProtocolVersion()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_ECHO, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return new Version(returnPacket.Version, 0);
        }

        /// <summary>
        /// Sends command 0x14 and reads the time in the layout SetSystemTime writes: day at 0,
        /// month at 1, year as UInt16 at 2 and 3, hour at 4 and minute at 5. Seconds are always 0,
        /// and out-of-range values make the DateTime constructor throw.
        /// </summary>
        public DateTime GetSystemTime()
        {
            Packet returnPacket = ProcessCommand(0x14, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return new DateTime(BitConverter.ToUInt16(returnPacket.DataBlock, 2),
                                returnPacket.DataBlock[1], returnPacket.DataBlock[0],
                                returnPacket.DataBlock[4], returnPacket.DataBlock[5], 0);
        }

        /// <summary>
        /// Sends command 0x13 with six bytes: day, month, the year as two host-order bytes, hour
        /// and minute. Seconds and smaller parts are dropped. The Int16 cast gives the same two
        /// bytes as the UInt16 cast in Activate for any year DateTime can hold.
        /// </summary>
        public bool SetSystemTime(DateTime time)
        {
            byte[] tempArray = BitConverter.GetBytes((Int16)time.Year);
            byte[] dataBlock = new byte[] { (byte)time.Day, (byte)time.Month, tempArray[0], tempArray[1],
                                            (byte)time.Hour, (byte)time.Minute };
            Packet resultCodePacket = ProcessCommand(0x13, dataBlock);
            return resultCodePacket.ResultCode == 0;
        }

        /// <summary>
        /// Sends the single byte 0xA5 with CMD_PLAZMA_MEMORY_CLEAN. Restart, ClearPlazmaTaskList
        /// and TogglePlazmaWork send the same leading byte with their commands.
        /// </summary>
        public bool MemoryClean()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_PLAZMA_MEMORY_CLEAN, new byte[] { 0xA5 });
            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// Makes two commands. Command 4 carries the serial as ASCII, then command 0x0A carries
        /// every activation code and the unblock code joined with no separators. The second command
        /// is sent even when the first fails, and true needs both result codes to be 0. For
        /// example, two 6-character codes and a 10-character unblock code give a 22-byte second
        /// payload.
        /// </summary>
        public bool InitCodes(string serial, string[] activationCodes, string unblockCode)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] tempArray = System.Text.Encoding.ASCII.GetBytes(serial);
                Packet resultCodePacket = ProcessCommand(4, tempArray);
                foreach (string activationCode in activationCodes)
                {
                    tempArray = System.Text.Encoding.ASCII.GetBytes(activationCode);
                    stream.Write(tempArray, 0, tempArray.Length);
                }
                tempArray = System.Text.Encoding.ASCII.GetBytes(unblockCode);
                stream.Write(tempArray, 0, tempArray.Length);

                Packet resultCodePacket_2 = ProcessCommand(0x0A, stream.ToArray());
                return resultCodePacket.ResultCode == 0 && resultCodePacket_2.ResultCode == 0;
            }
        }

        /// <summary>
        /// Failure is reported as false rather than an exception, as in MemoryClean.
        /// </summary>
        public bool Restart()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_PLAZMA_RESTART, new byte[] { 0xA5 });
            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// Sends nothing and always returns 0, whatever key and salts are passed.
        /// </summary>
        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        {
            return 0x00;
        }

        /// <summary>
        /// The payload is, in order, freqStart as 4 bytes, freqEnd as 4 bytes and time as 2 bytes,
        /// all in host byte order, then the distance byte and the name from EncodeString. A name of
        /// "ab" encodes as 0x61, 0x62, 0x0A, so the payload is 4 + 4 + 2 + 1 + 3 = 14 bytes.
        /// </summary>
        public void SetPlazmaTask(int freqStart, int freqEnd, short time, byte distance, string name)
        {
            byte[] freqStartBytes = BitConverter.GetBytes(freqStart);
            byte[] freqEndBytes = BitConverter.GetBytes(freqEnd);
            byte[] timeBytes = BitConverter.GetBytes(time);
            byte[] nameBytes = EncodeString(name);
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(freqStartBytes, 0, freqStartBytes.Length);
                stream.Write(freqEndBytes, 0, freqEndBytes.Length);
                stream.Write(timeBytes, 0, timeBytes.Length);
                stream.WriteByte(distance);
                stream.Write(nameBytes, 0, nameBytes.Length);
                Packet resultCodePacket = ProcessCommand(Packet.CMD_PLAZMA_ADDTASK, stream.ToArray());
                // A non-OK result throws here, while MemoryClean and Restart report failure as
                // false.
                if (resultCodePacket.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Turns each character into exactly one byte. A character with an entry in the table below
        /// gets that byte, and any other character is encoded with the windows-1251 code page,
        /// keeping the first byte. A 0x0A byte is appended after the last character, so an empty
        /// name gives the single byte 0x0A.
        /// </summary>
        private byte[] EncodeString(string name)
        {
            Encoding cyrillicTranslator = Encoding.GetEncoding("windows-1251");
            // Keys are the characters' UTF-16 code values as Int16. Each letter here is well below
            // 0x8000, so Convert.ToInt16 does not overflow.
            Dictionary<Int16, byte> symbolDictionary = new Dictionary<Int16, byte>
                                                     {
                                                         {Convert.ToInt16('ý'), Convert.ToByte(0x7F)},
                                                         {Convert.ToInt16('á'), Convert.ToByte(0x86)},
                                                         {Convert.ToInt16('ó'), Convert.ToByte(0x87)},
                                                         {Convert.ToInt16('í'), Convert.ToByte(0x88)},
                                                         {Convert.ToInt16('ú'), Convert.ToByte(0x8D)},
                                                         {Convert.ToInt16('é'), Convert.ToByte(0x8F)},
                                                         {Convert.ToInt16('ň'), Convert.ToByte(0x90)},
                                                         {Convert.ToInt16('č'), Convert.ToByte(0x83)},
                                                         {Convert.ToInt16('ř'), Convert.ToByte(0x91)},
                                                         {Convert.ToInt16('š'), Convert.ToByte(0x92)},
                                                         {Convert.ToInt16('ů'), Convert.ToByte(0x98)},
                                                         {Convert.ToInt16('ž'), Convert.ToByte(0x9D)},
                                                         {Convert.ToInt16('ñ'), Convert.ToByte(0x95)},
                                                         {Convert.ToInt16('ď'), Convert.ToByte(0xA5)},
                                                         {Convert.ToInt16('ť'), Convert.ToByte(0xA6)},
                                                         {Convert.ToInt16('ś'), Convert.ToByte(0x40)},
                                                         {Convert.ToInt16('ć'), Convert.ToByte(0x7B)},
                                                         {Convert.ToInt16('ł'), Convert.ToByte(0x7D)},
                                                         {Convert.ToInt16('ą'), Convert.ToByte(0x89)},
                                                         {Convert.ToInt16('ę'), Convert.ToByte(0x8A)},
                                                         {Convert.ToInt16('ń'), Convert.ToByte(0x8B)},
                                                         {Convert.ToInt16('ż'), Convert.ToByte(0x93)},
                                                         {Convert.ToInt16('ź'), Convert.ToByte(0x94)},
                                                         {Convert.ToInt16('ě'), Convert.ToByte(0x99)},
                                                         {Convert.ToInt16('Č'), Convert.ToByte(0x81)},
                                                         {Convert.ToInt16('Í'), Convert.ToByte(0x80)},
                                                         {Convert.ToInt16('Ě'), Convert.ToByte(0x82)},
                                                         {Convert.ToInt16('Ó'), Convert.ToByte(0x84)},
                                                         {Convert.ToInt16('Á'), Convert.ToByte(0x85)},
                                                         {Convert.ToInt16('Ž'), Convert.ToByte(0x8C)},
                                                         {Convert.ToInt16('Š'), Convert.ToByte(0x8E)},
                                                         {Convert.ToInt16('Ř'), Convert.ToByte(0x9A)},
                                                         {Convert.ToInt16('É'), Convert.ToByte(0x9C)},
                                                         {Convert.ToInt16('Ý'), Convert.ToByte(0x9E)},
                                                         {Convert.ToInt16('Ů'), Convert.ToByte(0x9F)},
                                                         {Convert.ToInt16('Ł'), Convert.ToByte(0x96)},
                                                         {Convert.ToInt16('Ú'), Convert.ToByte(0x97)},
                                                         {Convert.ToInt16('Ż'), Convert.ToByte(0xA3)},
                                                         {Convert.ToInt16('Ą'), Convert.ToByte(0xA7)},
                                                         {Convert.ToInt16('Ę'), Convert.ToByte(0xA4)},
                                                         {Convert.ToInt16('Ś'), Convert.ToByte(0x7E)},
                                                         {Convert.ToInt16('Ź'), Convert.ToByte(0xA9)},
                                                         {Convert.ToInt16('Ć'), Convert.ToByte(0xA1)},
                                                     };

            using (MemoryStream stream = new MemoryStream())
            {
                foreach (char item in name)
                {
                    // Builds the lookup key from the character's UTF-16 little-endian bytes. On a
                    // little-endian host this equals the character's code, which matches the keys
                    // made with Convert.ToInt16 above.
                    Int16 key = BitConverter.ToInt16(Encoding.Unicode.GetBytes(new char[] { item }), 0);
                    // A character missing from both the table and windows-1251 is written as the
                    // encoder's replacement byte, a question mark by default.
                    if (symbolDictionary.ContainsKey(key))
                        stream.WriteByte(symbolDictionary[key]);
                    else
                        stream.Write(cyrillicTranslator.GetBytes(new char[] { item }), 0, 1);
                }
                stream.WriteByte(0x0A);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Takes no arguments; the payload is the fixed byte 0xA5.
        /// </summary>
        public void ClearPlazmaTaskList()
        {
            // The result code is checked as in SetPlazmaTask.
            Packet resultCodePacket = ProcessCommand(Packet.CMD_PLAZMA_CLEARTASK, new byte[] { 0xA5 });
            if (resultCodePacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
        }

        public void TogglePlazmaWork(bool start)
        {
            // Payload: 0xA5, then 1 to start or 0 to stop.
            Packet resultCodePacket = ProcessCommand(Packet.CMD_PLAZMA_TOGGLETASK, new byte[] { 0xA5, (byte)(start ? 0x01 : 0x00) });
            if (resultCodePacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
        }
        /// <summary>
        /// Among the members this device does not handle, only this one throws
        /// NotSupportedException instead of InvalidOperationException.
        /// </summary>
        public bool Calibrate()
        {
            throw new NotSupportedException();
        }
    }
}
