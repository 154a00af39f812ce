/*
 * Checks the device I/O library's parts one at a time: packet head serialization and parsing,
 * CRC16 over a data block, the block cipher and the data-block encryption built on it, session key
 * derivation, and decoding of the two status bit sets. Each encryption test assigns the static
 * CyvotroAes.AesKey itself before encrypting, so none depends on a key set by another test.
 */
using System;
using System.Linq;
using iolib;
using iolib.Cryptography;
using Xunit;

namespace nordara.Tests
{
    public class IolibTests
    {
        [Fact]
        public void PacketGoesToBytesAndBack()
        {
            var data = new byte[] { 3, 1, 2, 3, 4 };
            var sent = new Packet { Size = (ushort)data.Length, Command = Packet.CommandID.FreqControl, DataBlockCrc = CRC16.Calculate(data), DataBlock = data, IsEncrypted = true };
            byte[] bytes = sent.GetBytes();

            // The serialized packet is the head followed by the unchanged data block, so five data
            // bytes give HeadSize + 5, and the block is found right after the head.
            Assert.Equal(Packet.HeadSize + data.Length, bytes.Length);
            var read = new Packet();
            // FillHead reads only the head fields, so the block is compared separately from the
            // raw bytes below.
            read.FillHead(bytes);
            Assert.Equal(sent.Size, read.Size);
            Assert.Equal(Packet.AutoFillVersion, read.Version);
            // Pins the wire value that CommandID.FreqControl serializes to: 19.
            Assert.Equal((byte)19, read.Command);
            Assert.Equal(sent.DataBlockCrc, read.DataBlockCrc);
            // The encryption flag travels in the head, so it survives the round trip even though
            // no block was encrypted here.
            Assert.True(read.IsEncrypted);
            Assert.Equal(data, bytes.Skip(Packet.HeadSize).ToArray());
        }

        [Fact]
        public void PacketComesBackFromBytes()
        {
            var data = new byte[] { 3, 1, 2, 3, 4 };
            var sent = new Packet { Size = (ushort)data.Length, Command = Packet.CommandID.FreqControl, DataBlockCrc = CRC16.Calculate(data), DataBlock = data };
            // A leading 0xFF byte moves the packet to offset 1, so FromBytes must honour its start
            // index; the length covers the head and the block exactly.
            var read = Packet.FromBytes(new byte[] { 0xFF }.Concat(sent.GetBytes()).ToArray(), 1, Packet.HeadSize + data.Length);
            Assert.Equal(sent.DataBlockCrc, read.DataBlockCrc);
            Assert.Equal(data, read.DataBlock);

            // An encrypted block keeps its padding, so it decrypts.
            CyvotroAes.AesKey = Enumerable.Repeat((byte)0x33, 32).ToArray();
            // Five plain bytes encrypt to one 16-byte block, which is why the read below asks for
            // HeadSize + 16.
            sent.DataBlock = CyvotroAes.EncryptDataBlock(data);
            sent.IsEncrypted = true;
            read = Packet.FromBytes(sent.GetBytes(), 0, Packet.HeadSize + 16);
            Assert.Equal(sent.DataBlock, read.DataBlock);
            // Decryption gives back the whole padded block, and only its first five bytes are the
            // original data.
            Assert.Equal(data, CyvotroAes.DecryptDataBlock(16, 16, read.DataBlock).Take(data.Length).ToArray());
        }

        [Fact]
        public void Crc16DependsOnEveryByte()
        {
            // A fixed check value for the ASCII string "123456789" pins the CRC parameters.
            Assert.Equal(0x29B1, CRC16.Calculate(System.Text.Encoding.ASCII.GetBytes("123456789")));
            // Swapping two bytes must change the result, so the checksum depends on byte order and
            // not just on the byte values.
            Assert.NotEqual(CRC16.Calculate(new byte[] { 1, 2 }), CRC16.Calculate(new byte[] { 2, 1 }));
        }

        [Fact]
        public void EncryptedDataBlockComesBack()
        {
            var key = Enumerable.Repeat((byte)0x11, 32).ToArray();
            var salt = Enumerable.Repeat((byte)0x22, 32).ToArray();
            // Init prepares CyvotroAes.AesInitData, which is the first input of the key derivation
            // on the next line.
            CyvotroAes.Init(key, salt);
            CyvotroAes.AesKey = Aes.GenerateKey(CyvotroAes.AesInitData, key, System.Text.Encoding.ASCII.GetBytes("SN001"), salt);
            Assert.Equal(32, CyvotroAes.AesKey.Length);

            var plain = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            byte[] cipher = CyvotroAes.EncryptDataBlock(plain);
            // Twenty plain bytes pad up to two 16-byte blocks, so the cipher is 32 bytes.
            Assert.Equal(32, cipher.Length);
            Assert.NotEqual(plain, cipher.Take(20).ToArray());
            byte[] back = CyvotroAes.DecryptDataBlock(cipher.Length, cipher.Length, cipher);
            Assert.Equal(plain, back.Take(20).ToArray());
        }

        [Fact]
        public void SessionKeyDependsOnEachInput()
        {
            byte[] a = new byte[32], b = new byte[32], c = new byte[5], d = new byte[32];
            // Derivation must be deterministic, and a one-byte change in the third input must
            // change the key.
            byte[] k = Aes.GenerateKey(a, b, c, d);
            Assert.Equal(k, Aes.GenerateKey(a, b, c, d));
            Assert.NotEqual(k, Aes.GenerateKey(a, b, new byte[] { 1, 0, 0, 0, 0 }, d));
        }

        [Fact]
        public void AesBlockMatchesFips197()
        {
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            // The key is bytes 0 to 31 with a 256-bit key size and the plaintext is 00, 11, 22 up
            // to FF; the hex below is a fixed known answer, and decrypting it must give the input
            // back.
            byte[] input = Enumerable.Range(0, 16).Select(i => (byte)(i * 0x11)).ToArray();
            byte[] output = new byte[16], back = new byte[16];
            Aes.Encrypt(input, key, 256, output);
            Assert.Equal("8ea2b7ca516745bfeafc49904b496089", string.Concat(output.Select(x => x.ToString("x2"))));
            Aes.Decrypt(output, key, 256, back);
            Assert.Equal(input, back);
        }

        [Fact]
        public void StatusFlagsDecode()
        {
            // Each status is built from two raw bytes; the assertions name which flags these bytes
            // set and check that the rest stay clear.
            var status = new DeviceStatus(new byte[] { 0x0C, 0x06 });
            Assert.True(status.IsFreqConnected && status.IsFreqShortCircuit && status.IsPhonesConnected && status.IsFreqRunning);
            Assert.False(status.IsActive || status.IsBlocked || status.IsUnlimitedMode || status.IsRealTimePulseMode);

            var board = new DeviceStatusSensorsBoard(new byte[] { 0x41, 0x0A });
            Assert.True(board.IsActive && board.IsFingerprintSensor && board.IsECGRunning && board.IsKGRProximitySensor);
            Assert.False(board.IsPulsometerSensor || board.IsSpectrometerSensor || board.IsOxygenationSensor || board.IsKGRReading);
        }
    }
}
