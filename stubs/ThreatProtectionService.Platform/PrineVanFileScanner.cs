// Stand-in for the native file scanner (PrineVan), which is not built here: it reads each file it is given and
// finds malware only in the standard anti-malware test file (EICAR, known by its SHA-256); a file it can't read
// fails as the scanner's own error (NgException) does.
using System.Security.Cryptography;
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

        /// <summary>The test file: its 68-character signature, then at most 60 bytes of whitespace.</summary>
        private static readonly byte[] TestFileSignature = Convert.FromHexString("275a021bbfb6489e54d471899f7db9d1663fc695ec2fe2a2c4538aabf651fd0f");

        public ThreatType Scan(string filePath)
        {
            var head = new byte[129];
            int length;
            try
            {
                using var file = File.OpenRead(filePath);
                length = file.ReadAtLeast(head, head.Length, throwOnEndOfStream: false);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                throw new global::PrineVan.NgException(UnableToOpenFile, $"Unable to open {filePath}", e);
            }

            return length is >= 68 and <= 128 && SHA256.HashData(head.AsSpan(0, 68)).SequenceEqual(TestFileSignature)
                && head.AsSpan(68, length - 68).IndexOfAnyExcept(" \t\r\n\u001a"u8) < 0
                ? ThreatType.Malware
                : ThreatType.None;
        }
    }
}
