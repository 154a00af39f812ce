/*
 * Drives a sensor board over a serial link at 1,000,000 baud through the base class's
 * ProcessCommand, which sends a command number with an optional payload and returns a reply
 * Packet. Each measurement is switched on and off by its own command, and readings come back in a
 * reply's DataBlock. They are read with BinaryReader after skipping a number of leading bytes that
 * differs per command. Temperature and humidity values come only from the stop call of their
 * toggle, and the SGR minimum, maximum and average only from StopSgr. Spectrometer and raw ECG
 * data come from separate read commands. InitCodes, MemoryClean and Restart report a non-OK result
 * as false, and the other methods that send a command throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace iolib.DeviceImplementations
{
    internal class SensorsBoardBinaryDevice : BasicBinaryDevice, ICyvotroDevice, IUltrasoundDebugDevice
    {
        public bool IsMedical => false;

        public SensorsBoardBinaryDevice(DeviceDescription deviceDesc) : base(deviceDesc)
        {
            Packet.AutoFillVersion = 15;
        }

        protected override void SetPortConfig()
        {
            ReadTimeout = 500;
            WriteTimeout = 500;
            DataBits = 8;
            StopBits = StopBits.Two;
            Parity = Parity.Odd;

            // Same line settings as the other device classes, and the same 1,000,000 baud as the
            // ultrasound class.
            BaudRate = 1000000;
        }

        public string GetVersion()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_VERSION, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();

            return Encoding.ASCII.GetString(returnPacket.DataBlock);
        }

        public string GetSerial()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SERIAL, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return Encoding.ASCII.GetString(returnPacket.DataBlock);
        }

        /// <summary>
        /// Same command as GetSerial, returning the DataBlock bytes instead of an ASCII string.
        /// </summary>
        public byte[] GetSerialBytes()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SERIAL, null);
            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            return returnPacket.DataBlock;
        }

        /// <summary>
        /// Sends a single command 4 whose payload is the serial, every activation code and, if not
        /// null or empty, the unblock code, joined with no separators. For example, an 8-character
        /// serial and two 6-character codes with no unblock code give 20 bytes.
        /// </summary>
        public bool InitCodes(string serial, string[] activationCodes, string unblockCode)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] tempArray = Encoding.ASCII.GetBytes(serial);
                stream.Write(tempArray, 0, tempArray.Length);
                foreach (string activationCode in activationCodes)
                {
                    tempArray = Encoding.ASCII.GetBytes(activationCode);
                    stream.Write(tempArray, 0, tempArray.Length);
                }

                if (!string.IsNullOrEmpty(unblockCode))
                {
                    tempArray = Encoding.ASCII.GetBytes(unblockCode);
                    stream.Write(tempArray, 0, tempArray.Length);
                }

                Packet resultCodePacket = ProcessCommand(4, stream.ToArray());
                return resultCodePacket.ResultCode == 0;
            }
        }

        /// <summary>
        /// One-byte payload 0xA5 with the general CMD_MEMORY_CLEAN command.
        /// </summary>
        public bool MemoryClean()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_MEMORY_CLEAN, new byte[] { 0xA5 });
            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// The only call in this class that passes true as ProcessCommand's third argument; it
        /// sends no payload.
        /// </summary>
        public bool Restart()
        {
            Packet resultCodePacket = ProcessCommand(Packet.CMD_RESTART, null, true);

            return resultCodePacket.ResultCode == Packet.ERR_OK;
        }

        /// <summary>
        /// Sends command 7 and passes the whole DataBlock, unparsed, to the
        /// DeviceStatusSensorsBoard constructor.
        /// </summary>
        public DeviceStatusSensorsBoard GetStatus()
        {
            Packet returnPacket = ProcessCommand(7, null);
            if (returnPacket.ResultCode != 0)
                throw new InvalidOperationException();

            return new DeviceStatusSensorsBoard(returnPacket.DataBlock);
        }

        /// <summary>
        /// Sends blockIndex as 4 bytes in host byte order. The reply starts with a 7-byte header,
        /// one byte and three UInt16 values, which is skipped. The method then reads Length - 9
        /// bytes, so the final 2 bytes are left unread. A 109-byte reply gives 100 image bytes, and
        /// a reply shorter than 9 bytes ends in an exception.
        /// </summary>
        public byte[] GetFingerprintImage(int blockIndex)
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SENSORSBOARD_GETFINGERPRINTDATA, BitConverter.GetBytes(blockIndex));

            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();

            using (MemoryStream mStream = new MemoryStream(returnPacket.DataBlock))
            using (BinaryReader bReader = new BinaryReader(mStream))
            {
                bReader.ReadByte();
                bReader.ReadUInt16();
                bReader.ReadUInt16();
                bReader.ReadUInt16();
                return bReader.ReadBytes(returnPacket.DataBlock.Length - 9);
            }
        }

        /// <summary>
        /// Builds an 11-byte payload: start flag (1 or 0), LED list, LED power, sample rate as 2
        /// bytes, sample average, pulse width as 2 bytes, ADC range as 2 bytes and buffer seconds.
        /// The short values go in host byte order. The defaults apply whenever a caller passes only
        /// isStart.
        /// </summary>
        public void ToggleSpectrometr(bool isStart,
                                      byte ledList = 0x3E,
                                      byte ledPower = 60,
                                      short sampleRate = 0x32,
                                      byte sampleAverage = 0x04,
                                      short pulseWidth = 0x19B,
                                      short adcRange = 4096,
                                      byte bufferSeconds = 10)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                var sampleRateBytes = BitConverter.GetBytes(sampleRate);
                var pulseWidthBytes = BitConverter.GetBytes(pulseWidth);
                var adcRangeBytes = BitConverter.GetBytes(adcRange);

                stream.WriteByte((byte)(isStart ? 0x01 : 0));
                stream.WriteByte(ledList);
                stream.WriteByte(ledPower);
                stream.Write(sampleRateBytes, 0, sampleRateBytes.Length);
                stream.WriteByte(sampleAverage);
                stream.Write(pulseWidthBytes, 0, pulseWidthBytes.Length);
                stream.Write(adcRangeBytes, 0, adcRangeBytes.Length);
                stream.WriteByte(bufferSeconds);
                Packet packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLESPECTROMETR, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The reply starts with one byte, a UInt16, an Int16 size and two more bytes, 7 bytes in
        /// all. After that come 4-byte records of one LED id and three data bytes. A size of 20
        /// gives 5 records. A size that is not a multiple of 4 drops the remainder, and a negative
        /// size gives an empty list.
        /// </summary>
        public IEnumerable<SpectrometrResult> GetSpectrometrData()
        {
            Packet packetSpectrometr = ProcessCommand(Packet.CMD_SENSORSBOARD_GETSPECTROMETRDATA, null);
            if (packetSpectrometr.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
            List<SpectrometrResult> resultList = new List<SpectrometrResult>();
            using (MemoryStream stream = new MemoryStream(packetSpectrometr.DataBlock))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                reader.ReadByte();
                reader.ReadUInt16();
                var size = reader.ReadInt16();
                reader.ReadByte();
                reader.ReadByte();
                // If the block holds fewer records than the size says, ReadByte throws
                // EndOfStreamException, while ReadBytes(3) on its own just returns fewer bytes.
                for (int i = 0; i < size / 4; i++)
                {
                    resultList.Add(new SpectrometrResult
                    {
                        LedId = reader.ReadByte(),
                        Data = reader.ReadBytes(3)
                    });
                }
            }
            return resultList;
        }

        /// <summary>
        /// The payload is 0xA5, then a mode byte. The mode is 1 when isPulse is true, whatever
        /// isOxy is, otherwise 2 when isOxy is true, and 0 when both are false. Only the second
        /// byte of the reply is returned; the first is skipped.
        /// </summary>
        public byte GetPulseAndOxy(bool isPulse, bool isOxy)
        {
            Packet packet;
            using (MemoryStream stream = new MemoryStream())
            {
                stream.WriteByte(0xA5);
                if (isPulse)
                    stream.WriteByte(0x01);
                else
                {
                    if (isOxy)
                        stream.WriteByte(0x02);
                    else
                        stream.WriteByte(0x00);
                }
                packet = ProcessCommand(Packet.CMD_SENSORSBOARD_GETPULSEANDOXY, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
            using (MemoryStream mStream = new MemoryStream(packet.DataBlock))
            using (BinaryReader bReader = new BinaryReader(mStream))
            {
                bReader.ReadByte();
                return bReader.ReadByte();
            }
        }

        /// <summary>
        /// Sends the three levels as three bytes in the order background, measure, power.
        /// </summary>
        public void SetupPulse(byte background, byte measure, byte power)
        {
            var levels = new byte[] { background, measure, power };
            var packet = ProcessCommand(Packet.CMD_SENSORSBOARD_SETUPPULSE, levels);
            if (packet.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();
        }

        public void ToggleFreq(bool isStart, int freq, byte cycle)
        {
            Packet packet;
            using (MemoryStream stream = new MemoryStream())
            {
                // BinaryWriter writes each int as 4 little-endian bytes: flag, freq, cycle. Disposing
                // the writer flushes it before ToArray, and the MemoryStream's ToArray still works
                // after it is closed.
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // The flag is 0 when starting and 1 when stopping, the reverse of the
                    // 1-to-start flag in the other toggles of this class.
                    writer.Write(isStart ? 0 : 1);
                    writer.Write(freq);
                    writer.Write((int)cycle);
                }
                packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLEFREQ, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
            // The first six reply bytes, an Int32 and a UInt16, are read and discarded. A reply
            // shorter than six bytes therefore throws EndOfStreamException even though nothing is
            // returned.
            using (MemoryStream mStream = new MemoryStream(packet.DataBlock))
            using (BinaryReader bReader = new BinaryReader(mStream))
            {
                bReader.ReadInt32();
                bReader.ReadUInt16();
            }
        }

        /// <summary>
        /// Shared by the ECG and SGR methods. It sends a mode byte (its callers use 0 to stop, 1
        /// for ECG and 2 for SGR) followed by ecgFreq as 2 host-order bytes. It throws on a non-OK
        /// result and returns the reply so StopSgr can read it.
        /// </summary>
        private Packet ToggleEcgAndSgr(byte mode, short ecgFreq)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                var ecgFreqBytes = BitConverter.GetBytes(ecgFreq);
                stream.WriteByte(mode);
                stream.Write(ecgFreqBytes, 0, ecgFreqBytes.Length);
                Packet packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLEECGCGR, stream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
                return packet;
            }
        }

        public void RunEcg(short ecgFreq)
        {
            // Sends mode 1 with the fixed frequency 50.
            ToggleEcgAndSgr(0x1,50);
        }

        /// <summary>
        /// StopEcg and StopSgr send the same stop command, mode 0 with 50; StopEcg ignores the
        /// reply.
        /// </summary>
        public void StopEcg()
        {
            ToggleEcgAndSgr(0, 50);
        }

        public void RunSgr(short ecgFreq)
        {
            // Sends mode 2 with the fixed frequency 50.
            ToggleEcgAndSgr(0x2, 50);
        }

        /// <summary>
        /// Reads three Int16 values from the start of the stop reply. Object initializers run in
        /// written order, so Min is bytes 0 and 1, Max bytes 2 and 3, and Avr bytes 4 and 5.
        /// </summary>
        public UltrasoundMinMaxResult StopSgr()
        {
            Packet packet = ToggleEcgAndSgr(0, 50);
            using (MemoryStream mStream = new MemoryStream(packet.DataBlock))
            using (BinaryReader bReader = new BinaryReader(mStream))
            {
                return new UltrasoundMinMaxResult()
                {
                    Min = bReader.ReadInt16(),
                    Max = bReader.ReadInt16(),
                    Avr = bReader.ReadInt16()
                };
            }
        }

        /// <summary>
        /// The reply has a 3-byte header, one byte and a UInt16, then an Int16 byte count, then
        /// that many bytes of Int16 samples. A count of 200 gives 100 samples, and an odd count
        /// leaves the last byte unread.
        /// </summary>
        public short[] GetRawEcg()
        {
            Packet returnPacket = ProcessCommand(Packet.CMD_SENSORSBOARD_GETRAWECG, null);

            if (returnPacket.ResultCode != Packet.ERR_OK)
                throw new InvalidOperationException();

            using (MemoryStream mStream = new MemoryStream(returnPacket.DataBlock))
            using (BinaryReader bReader = new BinaryReader(mStream))
            {
                bReader.ReadByte();
                bReader.ReadUInt16();
                short dataSize = bReader.ReadInt16();
                short[] result = new short[dataSize / 2];
                for (int i = 0; i < dataSize / 2; i++)
                {
                    result[i] = bReader.ReadInt16();
                }
                return result;
            }
        }

        /// <summary>
        /// Payload is 0xA5, then 1 to start or 0 to stop; the reply is only checked for its result
        /// code.
        /// </summary>
        public void ToggleFingerprint(bool isStart)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.WriteByte(0xA5);
                mStream.WriteByte((byte)(isStart ? 0x01 : 0x00));
                Packet packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLEFINGERPRINT, mStream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Same two-byte payload as ToggleFingerprint. Starting returns 0 without reading the
        /// reply. Stopping skips two UInt16 values and returns the following Int16 divided by 10,
        /// so a raw 365 gives 36.5.
        /// </summary>
        public float ToggleTemperature(bool isStart)
        {
            Packet packet;
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.WriteByte(0xA5);
                mStream.WriteByte((byte)(isStart ? 0x01 : 0x00));
                packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLETEMPERATURE, mStream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
            if (!isStart)
                using (MemoryStream stream = new MemoryStream(packet.DataBlock))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    return reader.ReadInt16() / 10.0f;
                }
            else return 0;
        }

        /// <summary>
        /// Same payload pattern as ToggleTemperature. On stop it skips two bytes and returns the
        /// third byte as a float, so 0x2D gives 45; starting returns 0.
        /// </summary>
        public float ToggleHumidity(bool isStart)
        {
            Packet packet;
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.WriteByte(0xA5);
                mStream.WriteByte((byte)(isStart ? 0x01 : 0x00));
                packet = ProcessCommand(Packet.CMD_SENSORSBOARD_TOGGLEHUMIDITY, mStream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
            if (!isStart)
                using (MemoryStream stream = new MemoryStream(packet.DataBlock))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    reader.ReadByte();
                    reader.ReadByte();
                    return reader.ReadByte();
                }
            else return 0;
        }

        /// <summary>
        /// Sends 0xA5 and a start or stop flag with CMD_SENSORSBOARD_INITDEVICE; the reply is only
        /// checked for its result code.
        /// </summary>
        public void Init(bool isStart)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.WriteByte(0xA5);
                mStream.WriteByte((byte)(isStart ? 0x01 : 0x00));
                Packet packet = ProcessCommand(Packet.CMD_SENSORSBOARD_INITDEVICE, mStream.ToArray());
                if (packet.ResultCode != Packet.ERR_OK)
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Sends command 23 with the ASCII bytes of the code, with no length check or time stamp,
        /// unlike PlazmatronicBinaryDevice.Activate. A failed result throws, so this method either
        /// returns true or throws and never returns false.
        /// </summary>
        public bool Activate(string activationCode)
        {
            using (MemoryStream stream = new MemoryStream())
            {

                byte[] dataBlock = System.Text.Encoding.ASCII.GetBytes(activationCode);
                Packet resultCodePacket = ProcessCommand(23, dataBlock);
                if (resultCodePacket.ResultCode != 0)
                    throw new InvalidOperationException();
                return true;
            }
        }

        /// <summary>
        /// Block through WriteMeasureCommand throw NotSupportedException without contacting the
        /// board, except SetAesKey, which sends nothing and returns 0.
        /// </summary>
        public bool Block(bool block, string unblockCode)
        {
            throw new NotSupportedException();
        }

        public void FinishMivolor()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ActivationInfo> GetActivationInfo()
        {
            throw new NotSupportedException();
        }

        public Version GetProtocolVersion()
        {
            throw new NotSupportedException();
        }

        public DateTime GetSystemTime()
        {
            throw new NotSupportedException();
        }

        public void InitMivolor()
        {
            throw new NotSupportedException();
        }

        public byte SetAesKey(byte[] key, byte[] defaultSalt, byte[] salt)
        { return 0; }

        public bool SetSystemTime(DateTime time)
        {
            throw new NotSupportedException();
        }

        public void ToggleUltraSoundWork(bool start, int freq, short cycle)
        {
            throw new NotSupportedException();
        }

        public void Write(byte[] buffer)
        {
            throw new NotSupportedException();
        }

        public byte WriteMeasureCommand()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// FreqStart through TogglePlazmaWork throw InvalidOperationException instead, the same
        /// type used for a failed command, so catching NotSupportedException alone does not cover
        /// them.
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

        /// <summary>
        /// Calibrate throws NotSupportedException, like the first group of members this board does
        /// not handle.
        /// </summary>
        public bool Calibrate()
        {
            throw new NotSupportedException();
        }
    }
}
