namespace iolib.Cryptography
{
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// AES on one 16-byte block, and the derivation of the session key.
	/// </summary>
	public static class Aes
	{
		public static void Encrypt(byte[] input, byte[] key, int keySizeBits, byte[] output)
		{
			using (ICryptoTransform transform = Create(key, keySizeBits).CreateEncryptor())
				transform.TransformBlock(input, 0, 16, output, 0);
		}

		public static void Decrypt(byte[] input, byte[] key, int keySizeBits, byte[] output)
		{
			using (ICryptoTransform transform = Create(key, keySizeBits).CreateDecryptor())
				transform.TransformBlock(input, 0, 16, output, 0);
		}

		/// <summary>
		/// The 32-byte session key: SHA-256 of the init data, the secret, the salt and the default salt, in that order.
		/// </summary>
		public static byte[] GenerateKey(byte[] initData, byte[] secretData, byte[] salt, byte[] defaultSalt)
		{
			using (SHA256 sha = SHA256.Create())
			{
				foreach (byte[] part in new[] { initData, secretData, salt })
					sha.TransformBlock(part, 0, part.Length, null, 0);
				sha.TransformFinalBlock(defaultSalt, 0, defaultSalt.Length);
				return sha.Hash;
			}
		}

		static System.Security.Cryptography.Aes Create(byte[] key, int keySizeBits)
		{
			System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.KeySize = keySizeBits;
			aes.Key = key;
			return aes;
		}
	}
}
