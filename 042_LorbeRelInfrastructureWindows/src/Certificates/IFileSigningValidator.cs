/*
 * Contract for checking a file's signature against the expected certificate information.
 */
using Melranex.Common.Validation.FileSigning;

namespace LorbeRel.Infrastructure.Windows.Certificates
{
    public interface IFileSigningValidator
    {
        bool IsValid(string fileName, CertificateInfo certificateInfo);
    }
}
