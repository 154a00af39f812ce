/*
 * Holds fixed English message texts for unknown, unimplemented, write, read and no-data errors and
 * for a wrong sex value.
 */
namespace nordara.Mivolor
{
    public class ErrorList
    {
        public const string UnknownError = "Unknown error.";
        public const string NotImplemented = "Not implemented.";
        public const string Write = "Error while write data.";
        public const string Read = "Error while read data.";
        public const string NoData = "No data available.";
        public const string SexValue = @"Wrong parameter for sex value";
    }
}
