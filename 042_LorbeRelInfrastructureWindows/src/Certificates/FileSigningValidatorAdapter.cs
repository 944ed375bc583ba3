using Melranex.Common.Validation.FileSigning;

namespace LorbeRel.Infrastructure.Windows.Certificates
{
    /// <summary>
    /// Wraps the static FileSigningValidator so callers can depend on an interface and substitute it.
    /// </summary>
    public class FileSigningValidatorAdapter : IFileSigningValidator
    {
        public bool IsValid(string fileName, CertificateInfo certificateInfo)
        {
            return FileSigningValidator.IsValid(fileName, certificateInfo);
        }
    }
}
