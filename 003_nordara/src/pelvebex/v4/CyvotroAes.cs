/*
 * Provides block-by-block encryption and decryption of byte buffers with a shared static key, a
 * sensor-reading record whose status bits are exposed as properties, and a packet type that lays
 * out an 8-byte header plus a payload. The encrypt and decrypt methods both read the static AesKey
 * property, so it has to be assigned before either is called. Packet turns its fields into a byte
 * array and back, and FromBytes rebuilds the payload's checksum from the bytes it copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace pelvebex.v4
{
    static class CyvotroAes
    {
        /// <summary>
        /// Runs once, before the first access to any member of the class, so all three arrays exist
        /// with 32 bytes each from then on.
        /// </summary>
        static CyvotroAes()
        {
            AesInitData = new byte[32];
            // AesInitData is filled from a cryptographic random source, so it differs on every
            // process start.
            using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(AesInitData);
            }
            AesSecretData = new byte[32]; // placeholder: secret key bytes
            AesDefaultSalt = new byte[32]; // placeholder: salt bytes
        }
        internal static byte[] AesInitData { get; set; }
        internal static byte[] AesSecretData { get; set; }
        internal static byte[] AesDefaultSalt { get; set; }

        internal static byte[] AesKey { get; set; }
        /// <summary>
        /// Splits the buffer into 16-byte blocks and decrypts each one separately with the 256-bit
        /// key size. The buffer length must be a multiple of 16, or copying the last partial block
        /// throws.
        /// </summary>
        internal static byte[] DecryptDataBlock(int dataBufferLength, int dataBlockSize, byte[] dataBuffer)
        {
            int index = 0;
            byte[] result = new byte[dataBuffer.Length];
            using (MemoryStream ms = new MemoryStream())
            {
                for (; index * 16 < dataBuffer.Length; index++)
                {
                    byte[] toDecode = new byte[16];
                    Array.Copy(dataBuffer, index * 16, toDecode, 0, 16);
                    byte[] decoded = new byte[16];
                    Aes.Decrypt(toDecode, AesKey, Aes.KeySize.BITS256, decoded);
                    ms.Write(decoded, 0, decoded.Length);
                }
                // The output has the same length as the input, because the result array is sized
                // from dataBuffer.
                Array.Copy(ms.ToArray(), 0, result, 0, result.Length);
            }
            return result;
        }
        /// <summary>
        /// Rounds the length up to a multiple of 16 and pads the tail. For 20 bytes, 20 % 16 = 4,
        /// so size = 20 + 12 = 32. Bytes 20–31 are filled and then two blocks are encrypted in
        /// place. Input that is already aligned, including an empty array, gets no padding.
        /// </summary>
        internal static byte[] EncryptDataBlock(byte[] data)
        {
            int size = data.Length;
            if (size % 16 > 0)
            {
                size = size + (16 - (size % 16));
            }
            byte[] toEncode = new byte[16];
            byte[] encoded = new byte[16];
            byte[] encDataBlock = new byte[size];
            // The seed is the current millisecond (0–999), and Next(0, 255) returns values from 0
            // to 254.
            Random r = new Random(DateTime.Now.Millisecond);
            data.CopyTo(encDataBlock, 0);
            for (int i = data.Length; i < size; i++)
            {
                encDataBlock[i] = (byte)r.Next(0, 255);
            }
            // Each 16-byte block is copied out, encrypted with AesKey, and written back over the
            // same slice of encDataBlock.
            for (int j = 0, total = size / 16; j < total; j++)
            {
                for (int i = 0; i < 16; i++)
                {
                    toEncode[i] = encDataBlock[j * 16 + i];
                }
                Aes.Encrypt(toEncode, AesKey, Aes.KeySize.BITS256, encoded);
                for (int i = 0; i < 16; i++)
                {
                    encDataBlock[j * 16 + i] = encoded[i];
                }
            }
            return encDataBlock;
        }
    }
    /// <summary>
    /// Holds one sensor reading. The boolean properties each test one bit of Flags.
    /// </summary>
    public class HPCheckInfo
    {
        public byte Flags;
        public int Temperature;
        public byte Humidity;
        public byte Pulse;
        public byte Arrhythmia;
        public int ECG_P;
        public int ECG_Q;
        public int ECG_R;
        public int ECG_S;
        public int ECG_T;
        public int ECG_U;
        public byte ECG_Pulse;
        public int KGS;
        public int CRC;

        /// <summary>
        /// Both bits 0x40 and 0x80 must be set. For example, Flags = 0xC8 makes this true and also
        /// sets IsSensorActive through bit 0x08.
        /// </summary>
        public bool IsBioInductorActive { get { return IsIRSensorSuccess && IsExistSensorSuccess; } }

        public bool IsIRSensorSuccess { get { return (Flags & 0x40) > 0; } }


        public bool IsExistSensorSuccess { get { return (Flags & 0x80) > 0; } }

        public bool IsSensorActive { get { return (Flags & 0x08) > 0; } }

        public bool IsBatteryLow { get { return (Flags & 0x10) > 0; } }

        public bool IsBatteryCharging { get { return (Flags & 0x20) > 0; } }

    }
    public class Packet
    {
        public const Byte CMD_ECHO = 0x00;
        public const Byte CMD_UPDATE = 0x01;
        public const Byte CMD_VERSION = 0x02;
        public const Byte CMD_SERIAL = 0x03;
        public const Byte CMD_INITCODES = 0x04;
        public const Byte CMD_MEMORY_CLEAN = 0x05;
        public const Byte CMD_RESTART = 0x06;
        public const Byte CMD_STATUS = 0x07;
        public const Byte CMD_ACTIVATE = 0x08;
        public const Byte CMD_BLOCK = 0x09;
        public const Byte CMD_ACTIVEINFO = 0x0A;
        public const Byte CMD_SETDATETIME = 0x0B;
        public const Byte CMD_GETDATETIME = 0x0C;
        public const Byte CMD_URMIUMTOGGLE = 0x0D;
        public const Byte CMD_URMIUMPING = 0x0E;
        public const Byte CMD_ACTIVELIMITS = 0x0F;
        public const Byte CMD_GETSENSORDATA = 0x10;
        public const Byte CMD_GETSENSORVERSION = 0x11;
        public const Byte CMD_ALLINFORM = 0x12;
        public const Byte CMD_FREQTOGGLE = 0x13;
        public const Byte CMD_SETAESKEY = 0x14;
        public const Byte CMD_TESTINFO = 0x15;


        public const Byte ERR_OK = 0x00;      // Ошибок нет
        public const Byte ERR_TIMEOUT = 0x01; // Таймаут операции
        public const Byte ERR_RECEIVE = 0x02; // Ошибка получения данных
        public const Byte ERR_CRC = 0x03;     // Ошибка контрольной суммы
        public const Byte ERR_ARGS = 0x04;    // Ошибка аргументов команды
        public const Byte ERR_BLOCK = 0x05;   // Устройство заблокировано
        public const Byte ERR_MEM_WR = 0x06;  // Ошибка записи во Flash память
        public const Byte ERR_INIT = 0x07;    // Устройство не инициализировано
        public const Byte ERR_ACT = 0x08;     // Устройство выполняет захват или анализ
        public const Byte ERR_LOCK = 0x09;    // Устройство заблокировано
        public const Byte ERR_NOT_CMD = 0xF0;    // Команда не разрешена в данном состоянии
        public const Byte ERR_UNKNOWN = 0xFF; // Неопределенная ошибка

        /// <summary>
        /// Header layout: bytes 0–1 Size, 2 Version, 3 Command, 4–5 DataBlockCrc, 6 ResultCode, 7
        /// encryption flag. The two-byte fields use BitConverter, so they follow the machine's byte
        /// order.
        /// </summary>
        public const int HeadSize = 8;
        public UInt16 Size;
        public byte Version;
        public byte Command;
        public UInt16 DataBlockCrc;
        public byte ResultCode;
        public bool IsEncrypted;

        public byte[] DataBlock;

        public Packet()
        {
            Version = 11;
            ResultCode = ERR_OK;
            IsEncrypted = false;
        }

        /// <summary>
        /// Writes the fields exactly as they are set. Size and DataBlockCrc are not recomputed, and
        /// the array length comes from DataBlock, not from Size. A null DataBlock gives a header of
        /// just 8 bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] data = new byte[HeadSize + (DataBlock?.Length ?? 0)];
            byte[] byteSize = BitConverter.GetBytes(this.Size);
            byte[] byteDataBlockCrc = BitConverter.GetBytes(this.DataBlockCrc);
            byteSize.CopyTo(data, 0);
            data[2] = this.Version;
            data[3] = this.Command;
            byteDataBlockCrc.CopyTo(data, 4);
            data[6] = this.ResultCode;
            data[7] = (byte)(this.IsEncrypted ? 1 : 0);
            DataBlock?.CopyTo(data, HeadSize);

            return data;
        }

        /// <summary>
        /// Reads only the 8 header bytes, so the buffer must hold at least that many.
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
        /// Reads the header at offset, then copies Size payload bytes. The buffer must therefore
        /// contain offset + 8 + Size bytes.
        /// </summary>
        public static Packet FromBytes(byte[] buffer, int offset, int count)
        {
            Packet packet = new Packet
            {
                Size = BitConverter.ToUInt16(buffer, offset),
                DataBlockCrc = BitConverter.ToUInt16(buffer, offset + 4),
                Version = buffer[offset + 2],
                Command = buffer[offset + 3],
                ResultCode = buffer[offset + 6],
                IsEncrypted = buffer[offset + 7] != 0,
            };
            // The checksum taken from the header is replaced by an unchecked 16-bit sum of the
            // payload bytes. For the payload {0x01, 0x02, 0xFF}, the sum is 258 = 0x0102, and
            // larger sums wrap around past 65535.
            packet.DataBlockCrc = 0;
            packet.DataBlock = new byte[packet.Size];
            for (int i = 0; i < packet.Size; i++)
            {
                packet.DataBlock[i] = buffer[offset + HeadSize + i];
                packet.DataBlockCrc += buffer[offset + HeadSize + i];
            }

            return packet;
        }
    }

}
