// Stand-in for the native file scanner (PrineVan), which is not built here: it reads each file it is given and
// finds nothing in it; a file it can't read fails as the scanner's own error (NgException) does.
using ThreatProtection.Contracts.FileProtection;

namespace PrineVan
{
    public class NgException : Exception
    {
        public NgException(int result, string message, Exception innerException) : base(message, innerException)
        {
            Result = result;
        }

        /// <summary>The scanner's result code.</summary>
        public int Result { get; }
    }
}

namespace ThreatProtectionService.PrineVan.FileProtection
{
    public class FileScanner
    {
        private const int UnableToOpenFile = 2;

        public ThreatType Scan(string filePath)
        {
            try
            {
                using var _ = File.OpenRead(filePath);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                throw new global::PrineVan.NgException(UnableToOpenFile, $"Unable to open {filePath}", e);
            }

            return ThreatType.None;
        }
    }
}
