namespace pelvebex.v4
{
    /// <summary>
    /// AES on one 16-byte block with the key size as an enum; the work is iolib's block AES.
    /// </summary>
    static class Aes
    {
        internal enum KeySize
        {
            BITS256 = 256
        }

        internal static void Encrypt(byte[] input, byte[] key, KeySize keySize, byte[] output)
        {
            iolib.Cryptography.Aes.Encrypt(input, key, (int)keySize, output);
        }

        internal static void Decrypt(byte[] input, byte[] key, KeySize keySize, byte[] output)
        {
            iolib.Cryptography.Aes.Decrypt(input, key, (int)keySize, output);
        }
    }
}
