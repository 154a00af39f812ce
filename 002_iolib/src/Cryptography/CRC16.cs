namespace iolib.Cryptography
{
	using System;

	/// <summary>
	/// CRC16 of a packet's plaintext data block (CCITT polynomial 0x1021, initial value 0xFFFF).
	/// </summary>
	public static class CRC16
	{
		public static ushort Calculate(byte[] data)
		{
			ushort crc = 0xFFFF;
			foreach (byte b in data)
			{
				crc ^= (ushort)(b << 8);
				for (int i = 0; i < 8; i++)
					crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
			}
			return crc;
		}
	}
}
