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

        // TEMPORARY, until the server branch's DecompressFileLZMA (database-update issue) is merged:
        // DbUpdate, which Program.cs needs, calls it.
        public static void DecompressFileLZMA(string sourcePath, string destinationPath)
        {
            throw new System.NotSupportedException("LZMA decompression comes with the database-update work");
        }
    }
}
