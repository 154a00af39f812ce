/*
 * Implements the device operations over the binary packet protocol, building each request payload
 * as raw bytes and handing it to the base class's ProcessCommand, which returns a response with a
 * result code and an optional data block. Most methods check that result code and throw
 * InvalidOperationException when it is not Ok; the boolean methods instead return whether it was
 * Ok. Dates go out and come back in one fixed layout (day, month, two-byte year, hour, minute),
 * shared by activation, activation info and the clock commands. Port settings come from
 * SetPortConfig, which picks the baud rate and the medical flag from the device's friendly name.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using iolib.Cryptography;
using System.Text;

namespace iolib.DeviceImplementations
{
    class v11_BinaryDevice : BasicBinaryDevice, ICyvotroDevice
    {
        #region Конструктор и поля

        #region Конструктор
        public v11_BinaryDevice(DeviceDescription deviceDesc) : base(deviceDesc)
        {
            // SetPortConfig assigns this flag again, so the value set here holds only until that
            // runs.
            IsMedical = false;
        }

        #endregion Конструктор

        #endregion Конструктор и поля

        #region ICyvotroDevice implementation

        public bool IsMedical { get; protected set; }

        /// <summary>
        /// BaudRate is assigned only when the friendly name matches one of the two known models;
        /// otherwise this method leaves it as it was. Both sides are lowercased, so the match
        /// ignores case, and if a name contains both substrings the later medical branch wins.
        /// </summary>
        protected override void SetPortConfig()
        {
            IsMedical = false;

            ReadTimeout = 10000;
            WriteTimeout = 10000;
            DataBits = 8;
            StopBits = StopBits.Two;
            Parity = Parity.Odd;

            if (Description.FriendlyName.ToLower().Contains("Cyvotro_Lite_FREQ".ToLower()))
            {
                //FRIENDLYNAME = COM25 - Cyvotro_Lite_FREQ
                BaudRate = 9600;
            }
            if (Description.FriendlyName.ToLower().Contains("Cyvotro_Lite-Medical".ToLower()))
            {
                //FRIENDLYNAME = COM4 - Cyvotro_Lite-Medical
                IsMedical = true;
                BaudRate = 1000000;
            }
        }

        public void Write(byte[] buffer)
        {
            WriteBytes(buffer);
        }


        /// <summary>
        /// Each activation record is 7 bytes: index, day, month, a two-byte year read with
        /// BitConverter, hour, minute. A 14-byte data block yields two records, while a 15-byte
        /// block throws. A response without a data block returns null rather than an empty list, so
        /// callers must handle both.
        /// </summary>
        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            var resp = ProcessCommand(Packet.CommandID.GetActInfo, null, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            if (resp.DataBlock == null)
            {
                return null;
            }
            if (resp.DataBlock.Length % 7 != 0)
            {
                throw new InvalidOperationException();
            }
            int actCount = resp.DataBlock.Length / 7;
            ActivationInfo[] res = new ActivationInfo[actCount];
            for (int i = 0; i < actCount; i++)
            {
                byte[] infoBytes = new byte[7];
                Array.Copy(resp.DataBlock, 7 * i, infoBytes, 0, 7);
                res[i] = new ActivationInfo()
                {
                    Index = infoBytes[0],
                    Date = new DateTime(BitConverter.ToInt16(infoBytes, 3), infoBytes[2], infoBytes[1], infoBytes[5], infoBytes[6], 0)
                };
            }
            return res;
        }

        /// <summary>
        /// The payload is the 6 ASCII code bytes followed by 6 bytes of the current local time, 12
        /// bytes in all; a code of any other length throws before anything is sent.
        /// </summary>
        public bool Activate(string activationCode)
        {
            if (string.IsNullOrEmpty(activationCode) || activationCode.Length != 6)
            {
                throw new InvalidOperationException();
            }
            DateTime currentDate = DateTime.Now;
            byte[] codeBytes = Encoding.ASCII.GetBytes(activationCode);
            // The year is cast to ushort so that it fits the two year bytes in BitConverter's byte
            // order.
            byte[] yearBytes = BitConverter.GetBytes((ushort)currentDate.Year);
            byte[] otherBytes = { (byte)currentDate.Day, (byte)currentDate.Month, yearBytes[0], yearBytes[1], (byte)currentDate.Hour, (byte)currentDate.Minute };
            byte[] dataArray = new byte[codeBytes.Length + otherBytes.Length];
            codeBytes.CopyTo(dataArray, 0);
            otherBytes.CopyTo(dataArray, codeBytes.Length);
            var resp = ProcessCommand(Packet.CommandID.Activate, dataArray, true);
            return resp.ResultCode == Packet.ResultCodeID.Ok;
        }

        /// <summary>
        /// The first payload byte is 1 to lock and 0 to unlock, followed by the code bytes. Locking
        /// with a null code sends the single byte 1, and unlocking requires exactly 12 characters,
        /// giving a 13-byte payload.
        /// </summary>
        public bool Block(bool block, string unblockCode)
        {
            if (!block)
            {
                if (string.IsNullOrEmpty(unblockCode) || unblockCode.Length != 12)
                {
                    throw new InvalidOperationException();
                }
            }
            byte[] codeBytes = Encoding.ASCII.GetBytes(unblockCode ?? string.Empty);
            byte[] dataArray = new byte[1 + codeBytes.Length];
            dataArray[0] = ((byte)(block ? 1 : 0));
            codeBytes.CopyTo(dataArray, 1);
            var resp = ProcessCommand(Packet.CommandID.Lock, dataArray, true);
            return resp.ResultCode == Packet.ResultCodeID.Ok;
        }

        public void InitMivolor()
        {
            var resp = ProcessCommand(Packet.CommandID.MivolorMode, new byte[] { 0x01 }, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
        }

        public void FinishMivolor()
        {
            // An all-zero byte leaves Mivolor mode, and 0x01 enters it.
            var resp = ProcessCommand(Packet.CommandID.MivolorMode, new byte[1], true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The headphone check runs before the measure packet, so a missing connection shows the
        /// form and throws BioInductorException without sending anything. The request carries one
        /// random byte, and the first byte of the response data block is returned.
        /// </summary>
        public byte WriteMeasureCommand()
        {
            var status = GetStatus();
            if(status.IsPhonesConnected == false)
            {
                ShowBioInductorForm();
                throw new BioInductorException();
            }
            var resp = ProcessCommand(Packet.CommandID.Measure, new byte[] { (byte)Random.Next(0, 255) }, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            return resp.DataBlock[0];

        }

        public string GetVersion()
        {
            var resp = ProcessCommand(Packet.CommandID.GetVersion, null, false);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            // Unlike the serial, the version string is decoded as UTF-8.
            return Encoding.UTF8.GetString(resp.DataBlock);
        }

        public string GetSerial()
        {
            var resp = ProcessCommand(Packet.CommandID.GetSerial, null, false);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            return Encoding.ASCII.GetString(resp.DataBlock);
        }

        /// <summary>
        /// Sends the same request as GetSerial but returns the data block undecoded.
        /// </summary>
        public byte[] GetSerialBytes()
        {
            var resp = ProcessCommand(Packet.CommandID.GetSerial, null, false);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            return resp.DataBlock;
        }

        public Version GetProtocolVersion()
        {
            var resp = ProcessCommand(Packet.CommandID.GetProtocolVersion, null, false);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            // Only the packet's version field is used, with a minor part of zero, so a value of 3
            // becomes version 3.0.
            return new Version(resp.Version, 0);
        }

        public DateTime GetSystemTime()
        {
            var resp = ProcessCommand(Packet.CommandID.GetDateTime, null, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
            // Reads the same layout that SetSystemTime writes: day at 0, month at 1, year at 2 and
            // 3, hour at 4, minute at 5.
            return new DateTime(BitConverter.ToUInt16(resp.DataBlock, 2), resp.DataBlock[1], resp.DataBlock[0], resp.DataBlock[4], resp.DataBlock[5], 0);
        }

        public bool SetSystemTime(DateTime time)
        {
            byte[] yearBytes = BitConverter.GetBytes((short)time.Year);
            byte[] otherBytes = { (byte)time.Day, (byte)time.Month, yearBytes[0], yearBytes[1], (byte)time.Hour, (byte)time.Minute };
            var resp = ProcessCommand(Packet.CommandID.SetDateTime, otherBytes, true);
            return resp.ResultCode == Packet.ResultCodeID.Ok;
        }

        public bool MemoryClean()
        {
            var resp = ProcessCommand(Packet.CommandID.SysClear, null, true);
            return resp.ResultCode == Packet.ResultCodeID.Ok;
        }

        /// <summary>
        /// The serial, each activation code and the optional unblock code are concatenated as ASCII
        /// with no separators, unlike the space-separated text command. A null activationCodes
        /// array throws when the loop starts.
        /// </summary>
        public bool InitCodes(string serial, string[] activationCodes, string unblockCode)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                byte[] serialBuffer = Encoding.ASCII.GetBytes(serial);
                ms.Write(serialBuffer, 0, serialBuffer.Length);
                foreach (var actCode in activationCodes)
                {
                    byte[] actBuffer = Encoding.ASCII.GetBytes(actCode);
                    ms.Write(actBuffer, 0, actBuffer.Length);
                }
                if (!string.IsNullOrEmpty(unblockCode))
                {
                    byte[] decode0Buffer = Encoding.ASCII.GetBytes(unblockCode);
                    ms.Write(decode0Buffer, 0, decode0Buffer.Length);
                }
                var resp = ProcessCommand(Packet.CommandID.Init, ms.ToArray(), true);
                return resp.ResultCode == Packet.ResultCodeID.Ok;
            }
        }

        public bool Restart()
        {
            var resp = ProcessCommand(Packet.CommandID.Restart, null, true);
            return resp.ResultCode == Packet.ResultCodeID.Ok;
        }

        /// <summary>
        /// Calls CyvotroAes.Init, stores a key generated from the CyvotroAes fields and the device
        /// salt, then sends AesInitData to the device. The raw result code byte is returned without
        /// being checked.
        /// </summary>
        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        {
            CyvotroAes.Init(key, defaultSalt);
            CyvotroAes.AesKey = Aes.GenerateKey(CyvotroAes.AesInitData, CyvotroAes.AesSecretData, salt, CyvotroAes.AesDefaultSalt);
            var resp = ProcessCommand(Packet.CommandID.SetAesKey, CyvotroAes.AesInitData, false);
            return resp.ResultCode;
        }

        public void ToggleUltraSoundWork(bool start, int freq, short cycle)
        {
            throw new InvalidOperationException();
        }
        #endregion

        /// <summary>
        /// The 14-byte payload is a mode byte of 0x03, the type byte, then three 4-byte integers
        /// from BitConverter: start frequency at offset 2, end frequency at 6 and time at 10.
        /// </summary>
        public void FreqStart(byte freqType, int freqStart, int freqEnd, int time)
        {
            byte[] startFreqBuffer = BitConverter.GetBytes(freqStart);
            byte[] endFreqBuffer = BitConverter.GetBytes(freqEnd);
            byte[] timeBuffer = BitConverter.GetBytes(time);
            byte[] payload = new byte[14];
            payload[0] = 0x03;
            payload[1] = freqType;
            startFreqBuffer.CopyTo(payload, 2);
            endFreqBuffer.CopyTo(payload, 6);
            timeBuffer.CopyTo(payload, 10);
            var resp = ProcessCommand(Packet.CommandID.FreqControl, payload, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Uses the same 14-byte layout as FreqStart, but with mode byte 0x02 and every other byte
        /// left zero.
        /// </summary>
        public void FreqStop()
        {
            byte[] payload = new byte[14];
            payload[0] = 0x02;
            var resp = ProcessCommand(Packet.CommandID.FreqControl, payload, true);
            if (resp.ResultCode != Packet.ResultCodeID.Ok)
            {
                throw new InvalidOperationException();
            }
        }

        public void SetPlazmaTask(int freqStart, int freqEnd, short time, byte distance, string name)
        {
            throw new InvalidOperationException();
        }

        public void ClearPlazmaTaskList()
        {
            throw new InvalidOperationException();
        }

        public void TogglePlazmaWork(bool start)
        {
            throw new InvalidOperationException();
        }

        public bool Calibrate()
        {
            throw new NotSupportedException();
        }
    }
}
