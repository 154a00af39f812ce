/*
 * Drives a board whose one board-specific command, sent by ToggleUltraSoundWork, switches work on
 * or off with a frequency and a cycle. The other supported calls are the version, serial, echo,
 * memory-clean, code and restart commands shared with the other device classes, each sent through
 * the base class's ProcessCommand. A failed ToggleUltraSoundWork first shows the result code in a
 * WPF message box and then throws InvalidOperationException. Interface members the board does not
 * handle throw without sending anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows;

namespace iolib.DeviceImplementations
{
    internal class UltraSoundBinaryDevice : BasicBinaryDevice, ICyvotroDevice
    {
        public bool IsMedical { get; protected set; }

        public UltraSoundBinaryDevice(DeviceDescription deviceDesc) : base(deviceDesc)
        {
            IsMedical = false;
            Packet.AutoFillVersion = 13;
        }

        protected override void SetPortConfig()
        {
            ReadTimeout = 500;
            WriteTimeout = 500;
            DataBits = 8;
            StopBits = StopBits.Two;
            Parity = Parity.Odd;

            BaudRate = 1000000;
        }

        /// <summary>
        /// Passes the bytes to the base class's WriteBytes, bypassing ProcessCommand and its result
        /// check.
        /// </summary>
        public void Write(byte[] buffer)
        {
            WriteBytes(buffer);
        }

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

        public byte[] GetSerialBytes()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SERIAL, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return returnPacket.DataBlock;
        }

        /// <summary>
        /// The major number is the Version field of the echo reply, and the minor is 0.
        /// </summary>
        public Version GetProtocolVersion()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_ECHO, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return new Version(returnPacket.Version, 0);
        }

        public bool MemoryClean()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_MEMORY_CLEAN, new byte[] { 0xA5 });
            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// Sends command 4 twice: first with the serial alone, then with every activation code and
        /// the unblock code joined without separators. Both sends happen even if the first fails,
        /// and true needs both result codes to be 0.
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

                Packet resultCodePacket_2 = ProcessCommand(4, stream.ToArray());
                return resultCodePacket.ResultCode == 0 && resultCodePacket_2.ResultCode == 0;
            }
        }

        /// <summary>
        /// Unlike SensorsBoardBinaryDevice.Restart, passes no payload and no third argument to
        /// ProcessCommand.
        /// </summary>
        public bool Restart()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_RESTART, null);
            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// The payload is 7 bytes: the start flag (1 or 0), freq cast to UInt32 as 4 bytes, and
        /// cycle cast to UInt16 as 2 bytes, in host byte order. On a little-endian host a freq of
        /// 40000 (0x9C40) goes out as 0x40, 0x9C, 0x00, 0x00. The casts keep the bit pattern, so a
        /// negative value is sent as its two's-complement bytes.
        /// </summary>
        public void ToggleUltraSoundWork(bool start, int freq, short cycle)
        {
            byte startByte = (byte)(start ? 0x01 : 0x00);
            byte[] freqBytes = BitConverter.GetBytes((UInt32)freq);
            byte[] cycleBytes = BitConverter.GetBytes((UInt16)cycle);
            using (MemoryStream stream = new MemoryStream())
            {
                stream.WriteByte(startByte);
                stream.Write(freqBytes, 0, freqBytes.Length);
                stream.Write(cycleBytes, 0, cycleBytes.Length);
                Packet packet = ProcessCommand(Packet.CMD_ULTRASOUND_TOGGLEWORK, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                {
                    // The box shows the numeric result code; the exception thrown after it carries
                    // no message.
                    ShowMessage(packet.ResultCode.ToString());
                    throw new InvalidOperationException();
                }
            }
        }

        // Kept apart so the method above does not need WPF, which Mono lacks.
        static void ShowMessage(string text)
        {
            // MessageBox.Show is modal, so the thread waits here until the user closes the box,
            // and the exception in ToggleUltraSoundWork is raised only after that.
            MessageBox.Show(text);
        }

        /// <summary>
        /// Throws here, whereas the other two device classes return 0 from SetAesKey.
        /// </summary>
        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        {
            throw new InvalidOperationException();
        }


        /// <summary>
        /// GetActivationInfo through WriteMeasureCommand, including ShowBioInductorForm, throw
        /// NotSupportedException without contacting the board.
        /// </summary>
        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            throw new NotSupportedException();
        }

        public bool Activate(string activationCode)
        {
            throw new NotSupportedException();
        }

        public bool Block(bool block, string unblockCode)
        {
            throw new NotSupportedException();
        }

        public DateTime GetSystemTime()
        {
            throw new NotSupportedException();
        }

        public bool SetSystemTime(DateTime time)
        {
            throw new NotSupportedException();
        }

        public void ShowBioInductorForm()
        {
            throw new NotSupportedException();
        }

        public void InitMivolor()
        {
            throw new NotSupportedException();
        }

        public void FinishMivolor()
        {
            throw new NotSupportedException();
        }

        public byte WriteMeasureCommand()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// FreqStart through TogglePlazmaWork throw InvalidOperationException, the same type
        /// ToggleUltraSoundWork throws on a failed command.
        /// </summary>
        public void FreqStart(byte freqType, int freqStart, int freqEnd, int time)
        {
            throw new InvalidOperationException();
        }

        public void FreqStop()
        {
            throw new InvalidOperationException();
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
