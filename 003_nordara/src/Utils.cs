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
    }
}
