/*
 * Shared serial-port plumbing for binary-protocol devices. Open asks the subclass for port
 * settings through SetPortConfig and then opens the port. ProcessCommand writes one request frame
 * and reads one reply while holding ReadLock, so threads such as the status poller from
 * ShowBioInductorForm take turns. Outgoing data gets its CRC16 as plaintext and may then be
 * AES-encrypted; encrypted replies are read up to a 16-byte boundary, decrypted and cut back to
 * Size. The constructor sets the static Packet.AutoFillVersion to 11, which then stamps every new
 * Packet in the process.
 */
using iolib.Cryptography;
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using WpfCommonControls;

namespace iolib.DeviceImplementations
{
    abstract class BasicBinaryDevice
    {
        protected Random Random { get; set; }
        BackgroundWorker SplashScreenWorker { get; set; }

        SplashImageWarningWindow BioInductorSplashWindow { get; set; }

        public DeviceDescription Description { get; protected set; }

        SerialPort PortHandle { get; set; }

        Object ReadLock { get; set; }
        Object WriteLock { get; set; }
        
        public int ReadTimeout { get; protected set; }
        public int WriteTimeout { get; protected set; }
        public int BaudRate { get; protected set; }
        public byte DataBits { get; protected set; }
        public StopBits StopBits { get; protected set; }
        public Parity Parity { get; protected set; }

        public BasicBinaryDevice(DeviceDescription deviceDesc)
        {
            Random = new Random(DateTime.Now.Millisecond);
            Description = deviceDesc;
            PortHandle = new SerialPort();
            ReadLock = new object();
            WriteLock = new object();
            Packet.AutoFillVersion = 11;
            SplashScreenWorker = new BackgroundWorker();
            SplashScreenWorker.DoWork += SplashScreenWorker_DoWork;
        }


        /// <summary>
        /// Polls status every 250 ms until the phones bit is set. A TimeoutException, or the
        /// InvalidOperationException from GetStatus, ends the loop, and BackgroundWorker hands that
        /// exception to its completion event.
        /// </summary>
        void SplashScreenWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                var status = GetStatus();
                if (status.IsPhonesConnected == true) break;
                Thread.Sleep(250);
            }
        }

        public void ResetBuffers()
        {
            if (PortHandle == null) return;
            if (PortHandle.IsOpen == false) return;
            this.PortHandle.DiscardInBuffer();
            this.PortHandle.DiscardOutBuffer();
        }

        /// <summary>
        /// SetPortConfig runs first because only the subclass fills in the values copied below.
        /// SerialPort.Open throws if the port name does not exist or is in use.
        /// </summary>
        public void Open()
        {
            SetPortConfig();
            PortHandle.BaudRate = BaudRate;
            PortHandle.PortName = Description.PortName;
            PortHandle.ReadTimeout = ReadTimeout;
            PortHandle.WriteTimeout = WriteTimeout;
            PortHandle.DataBits = DataBits;
            PortHandle.StopBits = StopBits;
            PortHandle.Parity = Parity;
            PortHandle.Open();
        }

        protected abstract void SetPortConfig();

        public bool IsConnected()
        {
            return PortHandle.IsOpen;
        }

        public void Close()
        {
            if (PortHandle == null) return;
            if (PortHandle.IsOpen == false) return;
            PortHandle.Close();
        }

        /// <summary>
        /// Sends and waits for the reply with no check that the reply's command matches cmd. The read
        /// lock spans both, so another thread's request (the status poller's) waits for the reply.
        /// </summary>
        public Packet ProcessCommand(byte cmd, byte[] data, bool isEncrypted = false)
        {
            lock (this.ReadLock)
            {
                SendCommand(cmd, data, isEncrypted); 
                return ReadCommand();
            }
        }

        public DeviceStatus GetStatus()
        {
            // The isEncrypted flag is passed, but the request has no data, so SendCommand sends it
            // unencrypted. The reply block must be exactly 2 bytes for DeviceStatus.
            var packet = ProcessCommand(Packet.CMD_STATUS, null, true);
            if (packet.ResultCode != Packet.ERR_OK) throw new InvalidOperationException();
            return new DeviceStatus(packet.DataBlock);
        }
        
        public void SendCommand(byte cmd, byte[] data, bool isEncrypted = false)
        {            
            // Size and CRC16 describe the plaintext, and Size is kept after encryption replaces
            // DataBlock. A length over 65535 wraps in the UInt16 cast, so 70000 becomes 4464. With
            // null data the encryption request is dropped.
            Packet packet = new Packet()
            {
                Size = (UInt16)(data?.Length ?? 0),
                Command = cmd,
                DataBlockCrc = (UInt16)(data != null ? CRC16.Calculate(data) : 0),
                DataBlock = data
            };
            if (packet.DataBlock != null && isEncrypted)
            {
                packet.IsEncrypted = true;
                packet.DataBlock = CyvotroAes.EncryptDataBlock(packet.DataBlock);
            }
            WriteBytes(packet.GetBytes());
        }

        public Packet ReadCommand()
        {
            Packet packet = new Packet();
            // The 8-byte head gives Size; a Size of 0 leaves DataBlock null because ReadBytes
            // returns null for zero.
            packet.FillHead(ReadBytes(Packet.HeadSize));
            packet.DataBlock = ReadBytes(packet.Size);
            if (packet.IsEncrypted && packet.DataBlock != null)
            {
                //дочитать до конца блока шифрации
                byte[] paddingBytes = ReadBytes((16 - packet.Size % 16) % 16) ?? new byte[0];
                // The ciphertext is the Size bytes plus (16 - Size % 16) % 16 padding bytes. Size
                // 2 adds 14 to fill one 16-byte block; Size 16 adds none, and the null from
                // ReadBytes becomes an empty array.
                byte[] cryptoDataBlock = new byte[packet.DataBlock.Length + paddingBytes.Length];
                Array.Copy(packet.DataBlock, 0, cryptoDataBlock, 0, packet.DataBlock.Length);
                Array.Copy(paddingBytes, 0, cryptoDataBlock, packet.DataBlock.Length, paddingBytes.Length);
                byte[] plainDataBlock = CyvotroAes.DecryptDataBlock(cryptoDataBlock.Length, cryptoDataBlock.Length, cryptoDataBlock);
                // Only the first Size plaintext bytes replace DataBlock, dropping the decrypted
                // padding.
                Array.Copy(plainDataBlock, 0, packet.DataBlock, 0, packet.Size);
            }
            return packet;
        }

        protected void WriteBytes(byte[] buffer)
        {            
            // Writes one byte per SerialPort.Write call; WriteLock keeps frames from two writers
            // from interleaving.
            lock (this.WriteLock)
            {
                foreach (var b in buffer)
                {
                    this.PortHandle.Write(new byte[1] { b }, 0, 1);
                }
            }            
        }

        /// <summary>
        /// Returns null for a count of 0, so callers must allow a null block.
        /// </summary>
        protected byte[] ReadBytes(int count)
        {
            if (count == 0)
            {
                return null;
            }
            lock (this.ReadLock)
            {
                var timeBegin = DateTime.Now;
                // Spins without sleeping until enough bytes are buffered, then throws after the
                // port's ReadTimeout in milliseconds, which is 10000 for the personal device.
                while (this.PortHandle.BytesToRead < count)
                {
                    if (DateTime.Now - timeBegin > TimeSpan.FromMilliseconds(this.PortHandle.ReadTimeout))
                    {
                        throw new TimeoutException();
                    }
                }
                var buffer = new byte[count];
                this.PortHandle.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public void ShowBioInductorForm()
        {
            // RunWorkerAsync throws InvalidOperationException if the poller is still running from
            // an earlier call.
            SplashScreenWorker.RunWorkerAsync();
        }
    }
}
