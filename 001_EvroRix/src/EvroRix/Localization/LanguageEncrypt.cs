/*
 * Encrypts and decrypts the byte payload of a LanguageFileInfo in place with AES, using a key
 * built by merging EncryptionSalt into a fixed key. EncryptFileData writes a header holding the
 * plain length and the IV before the ciphertext. DecryptFileData reads that header back to restore
 * the IV and trim the padding. EncryptionSalt must be set before either call, since both derive
 * the key from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvroRix.Localization
{
    public class LanguageEncrypt
    {
        /// <summary>
        /// Must be non-null ASCII and no longer than the 32-byte key, because each character is
        /// ORed into one key byte.
        /// </summary>
        public static string EncryptionSalt { get; set; }

        private static byte[] AesKey = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        };

        /// <summary>
        /// Builds the key from a copy of AesKey, so the static array itself never changes. Salt
        /// byte i is ORed into key byte i, so a salt of "ab" alters only bytes 0 and 1, and an
        /// empty salt leaves the copy as it is.
        /// </summary>
        private static byte[] GetMachineId()
        {
            var salt = Encoding.ASCII.GetBytes(EncryptionSalt);
            var machineId = new byte[AesKey.Length];
            AesKey.CopyTo(machineId, 0);
            if (salt.Length > 0)
            {
                for (int i = 0; i < salt.Length; i++)
                {
                    machineId[i] |= salt[i];
                }
            }
            return machineId;
        }

        internal static void EncryptFileData(LanguageFileInfo fileData)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = GetMachineId();

                //зашифруем
                #region EncryptDecryptAes
                byte[] plainData;

                using (var msArr = new MemoryStream(fileData.Data))
                {
                    plainData = new byte[msArr.Length];
                    msArr.Read(plainData, 0, plainData.Length);
                }
                #endregion
                using (ICryptoTransform encryptor = aesAlg.CreateEncryptor())
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The header is the plaintext length as 4 bytes in BitConverter order,
                        // then the fresh IV (16 bytes for AES), then the ciphertext.
                        ms.Write(BitConverter.GetBytes((uint)plainData.Length), 0, 4);
                        ms.Write(aesAlg.IV, 0, aesAlg.IV.Length);
                        using (var csEncrypt = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            csEncrypt.Write(plainData, 0, plainData.Length);
                            // Writes the final padded block, so a 20-byte payload becomes 32 bytes
                            // of ciphertext and 52 bytes in all.
                            csEncrypt.FlushFinalBlock();
                        }
                        fileData.Data = ms.ToArray();
                    }
                }
            }
        }

        internal static void DecryptFileData(LanguageFileInfo fileData)
        {
            using (Aes aesAlg = Aes.Create())
            {
                byte[] encIV;
                uint fileLength;
                byte[] encDataByte;
                using (var msArr = new MemoryStream(fileData.Data))
                {
                    var intBytes = new byte[4];
                    msArr.Read(intBytes, 0, intBytes.Length);
                    fileLength = BitConverter.ToUInt32(intBytes, 0);
                    encIV = new byte[16];
                    msArr.Read(encIV, 0, encIV.Length);

                    // Everything after the 4-byte length and the 16-byte IV is ciphertext, so a
                    // 52-byte input leaves 32 bytes here.
                    encDataByte = new byte[msArr.Length - encIV.Length - intBytes.Length];
                    msArr.Read(encDataByte, 0, encDataByte.Length);
                }
                // Must come from the same EncryptionSalt used to encrypt, or the output is garbage
                // or a padding error.
                aesAlg.Key = GetMachineId();
                aesAlg.IV = encIV;

                using (ICryptoTransform decryptor = aesAlg.CreateDecryptor())
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (var msArr = new MemoryStream(encDataByte))
                        {
                            using (CryptoStream csDecrypt = new CryptoStream(msArr, decryptor, CryptoStreamMode.Read))
                            {
                                var decrypted = new byte[encDataByte.Length];

                                csDecrypt.Read(decrypted, 0, encDataByte.Length);
                                // Keeps only the stored length and drops the padding, so in the
                                // 20-byte example 20 of the 32 decrypted bytes are written.
                                ms.Write(decrypted, 0, (int)fileLength);
                            }
                        }
                        fileData.Data = ms.ToArray();
                    }
                }
            }
        }
    }
}
