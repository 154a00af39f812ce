/*
 * Models one frame of the binary protocol and converts it to and from bytes. A frame is an 8-byte
 * head followed by the data block. The head holds Size in bytes 0-1, then Version, Command, the
 * data's CRC16 in bytes 4-5, ResultCode and an encryption flag. Command codes come in per-device
 * families whose numbers overlap, so a code means something only together with the device type.
 * GetBytes serializes for sending, FillHead parses a head read from the port, and FromBytes parses
 * a whole frame from a buffer.
 */
using iolib.Cryptography;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text;

namespace iolib
{
    public class Packet
    {
        /// <summary>
        /// Every new Packet copies this into Version. Device constructors overwrite it, and because
        /// it is static it applies to all devices in the process at once.
        /// </summary>
        public static byte AutoFillVersion = 11;

        /// <summary>
        /// Sent as the first data byte of several personal-device commands.
        /// </summary>
        public const byte A5 = 0xA5;

        public const byte CMD_ECHO = 0;
        public const byte CMD_UPDATE = 1;
        public const byte CMD_VERSION = 2;
        public const byte CMD_SERIAL = 3;
        public const byte CMD_INITCODES = 4;
        public const byte CMD_MEMORY_CLEAN = 5;
        public const byte CMD_RESTART = 6;
        public const byte CMD_STATUS = 7;
        public const byte CMD_ACTIVATE = 8;
        public const byte CMD_BLOCK = 9;
        public const byte CMD_ACTIVEINFO = 10;
        public const byte CMD_SETDATETIME = 11;
        public const byte CMD_GETDATETIME = 12;
        public const byte CMD_URMIUMTOGGLE = 13;
        public const byte CMD_URMIUMPING = 14;
        public const byte CMD_ACTIVELIMITS = 15;
        public const byte CMD_GETSENSORDATA = 16;
        public const byte CMD_GETSENSORVERSION = 17;
        public const byte CMD_ALLINFORM = 18;
        public const byte CMD_FREQTOGGLE = 19;
        public const byte CMD_SETAESKEY = 20;
        public const byte CMD_TESTINFO = 21;

        /// <summary>
        /// The same numbers as the general codes above mean other commands here: 10 is
        /// CMD_ACTIVEINFO in the general set but CMD_PLAZMA_SETACTIVE_CODES in this one.
        /// </summary>
        public const byte CMD_PLAZMA_SETACTIVE_CODES = 10;
        public const byte CMD_PLAZMA_STATUS = 14;
        public const byte CMD_PLAZMA_ACTIVEINFO = 18;
        public const byte CMD_PLAZMA_ACTIVATE = 17;
        public const byte CMD_PLAZMA_BLOCK = 21;
        public const byte CMD_PLAZMA_GETDATETIME = 20;
        public const byte CMD_PLAZMA_SETDATETIME = 19;
        public const byte CMD_PLAZMA_MEMORY_CLEAN = 23;
        public const byte CMD_PLAZMA_SETSERIAL = 4;
        public const byte CMD_PLAZMA_RESTART = 8;
        public const byte CMD_PLAZMA_ADDTASK = 24;
        public const byte CMD_PLAZMA_CLEARTASK = 25;
        public const byte CMD_PLAZMA_TOGGLETASK = 26;

        /// <summary>
        /// Overlaps both sets above: CMD_PERSONAL_RESTART and CMD_PLAZMA_RESTART are both 8, while
        /// the general CMD_RESTART is 6.
        /// </summary>
        public const byte CMD_PERSONAL_SET_SERIAL = 4;
        public const byte CMD_PERSONAL_READ_FLASH = 5;
        public const byte CMD_PERSONAL_WRITE_FLASH = 6;
        public const byte CMD_PERSONAL_MEMORY_CLEAN = 7;
        public const byte CMD_PERSONAL_RESTART = 8;
        public const byte CMD_PERSONAL_TEST = 9;
        public const byte CMD_PERSONAL_SET_ACTIVATE_CODE = 10;
        public const byte CMD_PERSONAL_GET_DUMP_INFO = 15;
        public const byte CMD_PERSONAL_CHECK_DUMP_CRC = 16;
        public const byte CMD_PERSONAL_DEBUG_TRACE = 17;
        public const byte CMD_PERSONAL_ADDTASK = 19;
        public const byte CMD_PERSONAL_CLEARTASK = 20;
        public const byte CMD_PERSONAL_TOGGLETASK = 21;
        public const byte CMD_PERSONAL_LANGUAGE = 22;

        /// <summary>
        /// 18 is also CMD_ALLINFORM and CMD_SENSORSBOARD_TOGGLEHUMIDITY; the device type decides
        /// which meaning applies.
        /// </summary>
        public const byte CMD_CALIBRATE = 18;

        public const byte CMD_ULTRASOUND_TOGGLEWORK = 0x08;

        public const byte CMD_SENSORSBOARD_GETFINGERPRINTDATA = 0x08;
        public const byte CMD_SENSORSBOARD_TOGGLESPECTROMETR = 0x09;
        public const byte CMD_SENSORSBOARD_GETSPECTROMETRDATA = 10;
        public const byte CMD_SENSORSBOARD_GETPULSEANDOXY = 11;
        public const byte CMD_SENSORSBOARD_TOGGLEFREQ = 12;
        public const byte CMD_SENSORSBOARD_TOGGLEECGCGR = 14;
        public const byte CMD_SENSORSBOARD_GETRAWECG = 15;
        public const byte CMD_SENSORSBOARD_TOGGLEFINGERPRINT = 16;
        public const byte CMD_SENSORSBOARD_TOGGLETEMPERATURE = 17;
        public const byte CMD_SENSORSBOARD_TOGGLEHUMIDITY = 18;
        public const byte CMD_SENSORSBOARD_INITDEVICE = 19;
        public const byte CMD_SENSORSBOARD_ACTIVATE = 23;
        public const byte CMD_SENSORSBOARD_SETUPPULSE = 25;

        /// <summary>
        /// Values of ResultCode in a reply; callers treat anything but ERR_OK as failure.
        /// </summary>
        public const byte ERR_OK = 0;
        public const byte ERR_TIMEOUT = 1;
        public const byte ERR_RECEIVE = 2;
        public const byte ERR_CRC = 3;
        public const byte ERR_ARGS = 4;
        public const byte ERR_BLOCK = 5;
        public const byte ERR_MEM_WR = 6;
        public const byte ERR_INIT = 7;
        public const byte ERR_ACT = 8;
        public const byte ERR_LOCK = 9;
        public const byte ERR_NOT_CMD = 0xF0;
        public const byte ERR_UNKNOWN = 0xFF;

        /// <summary>
        /// Command codes by name, as v11_BinaryDevice sends them.
        /// </summary>
        public static class CommandID
        {
            public const byte GetProtocolVersion = CMD_ECHO;
            public const byte GetVersion = CMD_VERSION;
            public const byte GetSerial = CMD_SERIAL;
            public const byte Init = CMD_INITCODES;
            public const byte SysClear = CMD_MEMORY_CLEAN;
            public const byte Restart = CMD_RESTART;
            public const byte Activate = CMD_ACTIVATE;
            public const byte Lock = CMD_BLOCK;
            public const byte GetActInfo = CMD_ACTIVEINFO;
            public const byte SetDateTime = CMD_SETDATETIME;
            public const byte GetDateTime = CMD_GETDATETIME;
            public const byte MivolorMode = CMD_URMIUMTOGGLE;
            public const byte Measure = CMD_URMIUMPING;
            public const byte FreqControl = CMD_FREQTOGGLE;
            public const byte SetAesKey = CMD_SETAESKEY;
        }

        public static class ResultCodeID
        {
            public const byte Ok = ERR_OK;
        }

        /// <summary>
        /// GetBytes, FillHead and FromBytes all use this fixed 8-byte layout, so changing it means
        /// changing all three.
        /// </summary>
        public const int HeadSize = 8;

        /// <summary>
        /// Size is the plaintext data length even when DataBlock holds ciphertext, as
        /// BasicBinaryDevice.SendCommand fills it.
        /// </summary>
        public ushort Size;
        public byte Version;
        public byte Command;
        public ushort DataBlockCrc;
        public byte ResultCode;
        public bool IsEncrypted;

        public byte[] DataBlock;

        /// <summary>
        /// ResultCode starts as ERR_OK, so outgoing requests carry 0 in byte 6.
        /// </summary>
        public Packet()
        {
            Version = AutoFillVersion;
            ResultCode = ERR_OK;
            IsEncrypted = false;
        }

        /// <summary>
        /// The length comes from DataBlock, not Size, and BitConverter uses host byte order. On a
        /// little-endian host, Size 2, Version 11, Command 7, CRC 0x1234 and data {03, 02} give 02
        /// 00 0B 07 34 12 00 00 03 02.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] buffer = new byte[HeadSize + (DataBlock?.Length ?? 0)];
            var sizeBytes = BitConverter.GetBytes(Size);
            var crcBytes = BitConverter.GetBytes(DataBlockCrc);

            sizeBytes.CopyTo(buffer, 0);
            buffer[2] = Version;
            buffer[3] = Command;
            crcBytes.CopyTo(buffer, 4);
            buffer[6] = ResultCode;
            buffer[7] = IsEncrypted ? (byte)1 : (byte)0;
            DataBlock?.CopyTo(buffer, HeadSize);

            return buffer;
        }

        /// <summary>
        /// Reads the head at the same offsets GetBytes writes; the buffer must hold at least 8
        /// bytes.
        /// </summary>
        public void FillHead(byte[] buffer)
        {
            Size = BitConverter.ToUInt16(buffer, 0);
            Version = buffer[2];
            Command = buffer[3];
            DataBlockCrc = BitConverter.ToUInt16(buffer, 4);
            ResultCode = buffer[6];
            IsEncrypted = buffer[7] != 0;
        }

        /// <summary>
        /// Requires buffer to hold at least offset + 8 + Size bytes, or with an encrypted block Size
        /// rounded up to 16, or indexing throws.
        /// </summary>
        public static Packet FromBytes(byte[] buffer, int offset, int count)
        {
            Packet packet = new Packet();
            // Uses the same offsets as FillHead, counted from offset instead of 0.
            packet.Size = BitConverter.ToUInt16(buffer, offset + 0);
            packet.DataBlockCrc = BitConverter.ToUInt16(buffer, offset + 4);
            packet.Version = buffer[offset + 2];
            packet.Command = buffer[offset + 3];            
            packet.ResultCode = buffer[offset + 6];
            packet.IsEncrypted = buffer[offset + 7] != 0;

            // The sender's CRC16 from the header is kept; an encrypted block keeps its padding.
            packet.DataBlock = new byte[packet.IsEncrypted ? (packet.Size + 15) / 16 * 16 : packet.Size];
            // The length rounds an encrypted Size up to a multiple of 16: an encrypted Size 5
            // copies 16 bytes, a plain Size 5 copies exactly 5, and Size 0 copies none.
            for (int i = 0; i < packet.DataBlock.Length; i++)
            {                
                packet.DataBlock[i] = buffer[offset + HeadSize + i];
            }
            return packet;
        }
    }
}
