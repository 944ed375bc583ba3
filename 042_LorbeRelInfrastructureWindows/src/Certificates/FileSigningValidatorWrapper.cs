/*
 * Checks a file's digital signature with the Melranex validator: either against an expected
 * certificate built from the core model, or by signature verification alone when no certificate is
 * given.
 */
using Melranex.Common.Validation.FileSigning;
using Melranex.Common.Validation.FileSigning.Enums;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Infrastructure.Windows.Certificates;

public class FileSigningValidatorWrapper : IFileSigningValidatorWrapper
{
    public bool IsValid(string fileName, SigningCertificate certificateInfo)
    {
        return InternalIsValid(fileName, certificateInfo);
    }

    private static bool InternalIsValid(string fileName, SigningCertificate certificateInfo)
    {
        // Maps the core model's thumbprint, name and issuer OID onto the library's certificate
        // type.
        var certificate = new CertificateInfo(
            certificateInfo.CertificateThumbprint,
            certificateInfo.CertificateName,
            certificateInfo.IssuerOid) { };
        return FileSigningValidator.IsValid(fileName, certificate);
    }

    public bool IsValid(string fileName)
    {
        // Any verification result other than kOk counts as invalid.
        return FileSigningValidator.VerifyFileSignature(fileName) == FileSignatureVerificationResult.kOk;
    }
}
