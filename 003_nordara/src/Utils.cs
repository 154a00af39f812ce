using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace nordara
{
    static class Utils
    {
        /// <summary>
        /// True when a web page can be fetched; the same probe as Program.IsInternetConnection.
        /// </summary>
        public static bool IsInternetConnection()
        {
            return Program.IsInternetConnection();
        }

        /// <summary>
        /// Unpacks an "LZMA alone" file (5 property bytes, Int64 LE unpacked size, -1 when unknown
        /// and the stream ends with an end marker, then the LZMA stream) into outFile.
        /// </summary>
        public static void DecompressFileLZMA(string inFile, string outFile)
        {
            using (FileStream input = new FileStream(inFile, FileMode.Open, FileAccess.Read))
            using (FileStream output = new FileStream(outFile, FileMode.Create))
            {
                byte[] properties = new byte[5];
                if (input.Read(properties, 0, 5) != 5)
                    throw new InvalidDataException("LZMA header is too short");
                byte[] sizeBytes = new byte[8];
                if (input.Read(sizeBytes, 0, 8) != 8)
                    throw new InvalidDataException("LZMA header is too short");
                long outSize = BitConverter.ToInt64(sizeBytes, 0);

                using (LzmaStream lzma = new LzmaStream(properties, input, input.Length - input.Position, outSize))
                {
                    lzma.CopyTo(output);
                }
                if (outSize >= 0 && output.Length != outSize)
                    throw new InvalidDataException("LZMA data is truncated");
            }
        }
    }
}
