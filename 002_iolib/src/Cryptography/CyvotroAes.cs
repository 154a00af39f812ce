namespace iolib.Cryptography
{
	using System;
	using System.Runtime.InteropServices;
	using System.IO;

	/// <summary>
	/// Класс шифрования данных AES.
	/// </summary>
	public static class CyvotroAes
	{
		/// <summary>
		/// Получить ключ шифрования/дешифрования AES
		/// </summary>
		[DllImport("dclib.dll", EntryPoint = "?GetAesKey@@YAPAEXZ", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr lib_GetAesKey();

		/// <summary>
		/// Получить соль для шифрования AES
		/// </summary>
		[DllImport("dclib.dll", EntryPoint = "?GetAesSalt@@YAPAEXZ", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr lib_GetAesSalt();

		/// <summary>
		/// Блок данных для создания ключа шифровки
		/// </summary>
		internal static byte[] AesInitData { get; set; }

		/// <summary>
		/// Блок данных для создания ключа шифровки
		/// </summary>
		internal static byte[] AesSecretData { get; set; }

		/// <summary>
		/// Блок данных для создания ключа шифровки
		/// </summary>
		internal static byte[] AesDefaultSalt { get; set; }

		/// <summary>
		/// Ключ шифровки
		/// </summary>
		internal static byte[] AesKey { get; set; }

		/// <summary>
		/// Инициализация класса
		/// </summary>
		static CyvotroAes()
		{
			// Runs once, before the first use of the class.
			AesInitData = new byte[32];
			using (System.Security.Cryptography.RNGCryptoServiceProvider aesRandom = new System.Security.Cryptography.RNGCryptoServiceProvider())
			{
				aesRandom.GetBytes(AesInitData);
			}
		}

		/// <summary>
		/// Получить ключ шифрования/дешифрования AES
		/// </summary>
		public static byte[] GetAesKey()
		{
			byte[] data = new byte[32];
			// Copies exactly 32 bytes, so the native pointer must address at least that many.
			Marshal.Copy(lib_GetAesKey(), data, 0, data.Length);
			return data;
		}

		/// <summary>
		/// Получить соль для шифрования AES
		/// </summary>
		public static byte[] GetAesDefaultSalt()
		{
			byte[] data = new byte[32];
			Marshal.Copy(lib_GetAesSalt(), data, 0, data.Length);
			return data;
		}

		#region Init

		internal static void Init(byte[] key, byte[] salt)
		{
			// Stores the caller's arrays by reference, without copying them.
			AesSecretData = key;
			AesDefaultSalt = salt;
		}

		#endregion

		#region DecryptDataBlock

		/// <summary>
		/// Расшифровывает блок данных
		/// </summary>
		internal static byte[] DecryptDataBlock(int dataBufferLength, int dataBlockSize, byte[] dataBuffer)
		{
			int blocksCount = 0;
			byte[] result = new byte[dataBuffer.Length];

			using (MemoryStream decryptStream = new MemoryStream())
			{
				// Each 16-byte block is decrypted on its own with AesKey, with no chaining between
				// blocks.
				for (; blocksCount * 16 < dataBuffer.Length; blocksCount++)
				{
					// Расшифровываем блок 16 байт
					byte[] dataBlock = new byte[16];
					Array.Copy(dataBuffer, blocksCount * 16, dataBlock, 0, 16);
					byte[] decryptData = new byte[16];
					Aes.Decrypt(dataBlock, AesKey, 16 * 16, decryptData);
					decryptStream.Write(decryptData, 0, decryptData.Length);
				}
				// Copies back only dataBuffer.Length bytes, so the result is always as long as the
				// input.
				Array.Copy(decryptStream.ToArray(), 0, result, 0, result.Length);
			}
			return result;
		}

		#endregion

		#region EncryptDataBlock

		/// <summary>
		/// Проверяет кратность буфера и добавляет байты в конец если не кратен
		/// </summary>
		internal static byte[] EncryptDataBlock(byte[] data)
		{
			int dataLength = data.Length;
			if (dataLength % 16 != 0)
			{
				// Rounds the length up to the next multiple of 16, e.g. 20 bytes becomes 20 + (16
				// - 4) = 32; an exact multiple such as 32 is left as is, and empty input gives an
				// empty result.
				dataLength += 16 - dataLength % 16;
			}
			byte[] encryptDataBuffer = new byte[16];
			byte[] dataBuffer = new byte[16];
			byte[] dataFull = new byte[dataLength];
			Random newRandom = new Random(DateTime.Now.Millisecond);
			data.CopyTo(dataFull, 0);
			// Pad bytes are pseudo-random, and the padded length is returned, so the caller must
			// track the original length to strip them.
			for (int i = data.Length; i < dataLength; i++)
			{
				dataFull[i] = (byte)newRandom.Next(0, 255);
			}
			for (int i = 0; i < dataLength / 16; i++)
			{
				for (int j = 0; j < 16; j++)
				{
					dataBuffer[j] = dataFull[i * 16 + j];
				}
				Aes.Encrypt(dataBuffer, AesKey, 256, encryptDataBuffer);
				for (int j = 0; j < 16; j++)
				{
					dataFull[i * 16 + j] = encryptDataBuffer[j];
				}
			}
			return dataFull;
		}

		#endregion
	}
}
