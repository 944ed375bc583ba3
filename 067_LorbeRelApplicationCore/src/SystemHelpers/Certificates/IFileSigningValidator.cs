/*
 * Declares an instance contract for checking a named file against the given certificate
 * information.
 */
using Melranex.Common.Validation.FileSigning;

namespace LorbeRel.Application.Core.SystemHelpers.Certificates;

public interface IFileSigningValidator
{
    bool IsValid(string fileName, CertificateInfo certificateInfo);
}
