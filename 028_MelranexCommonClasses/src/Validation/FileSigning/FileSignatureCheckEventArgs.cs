using System;
using Melranex.Common.Validation.FileSigning.Enums;

namespace Melranex.Common.Validation.FileSigning
{
    /// <summary>
    /// Asks the host to check a file's signature; the result stays kNotChecked unless a handler
    /// sets it.
    /// </summary>
    public class FileSignatureCheckEventArgs : EventArgs
    {
        public FileSignatureCheckEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public FileSignatureVerificationResult VerificationResult { get; set; }
    }
}
