/*
 * Static form of the signature check that accepts a file signed with either of two fixed
 * certificates. VerifyFileSignature first requires the platform signature result kOk and returns
 * false otherwise. Only after that does IsAnySignatureValid test the signer, and each stage is
 * logged at Info level.
 */
using Melranex.Common.Validation.FileSigning;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace UpdaterWindowsService.Internals;

internal static class FileSignatureValidationHelper
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    public static bool VerifyFileSignature(string fileName)
    {
        _logger.Info("Verifying signature of {fileName}", fileName);
        var result = FileSigningValidator.VerifyFileSignature(fileName);

        _logger.Info("File signature check result: {verificationResult}", result);
        if (result != Melranex.Common.Validation.FileSigning.Enums.FileSignatureVerificationResult.kOk)
        {
            return false;
        }

        var certCorrect = IsAnySignatureValid(fileName);
        _logger.Info("File's certificate is {signatureValid}.", certCorrect ? "valid" : "invalid");
        return certCorrect;
    }

    /// <summary>
    /// Tries the first certificate and returns true on a match; the second is checked only when the
    /// first does not match, and its result is returned as is.
    /// </summary>
    private static bool IsAnySignatureValid(string fileName)
    {
        if (FileSigningValidator.IsValidSigning(fileName, new CertificateInfo(
            "47b77b8d91fe90dec43731694f8d2e561dbeed08",
            "lorberel s.a.",
            "2.5.4.15")))
        {
            return true;
        }

        return FileSigningValidator.IsValidSigning(fileName, new CertificateInfo(
            "a4f97db7178d499cae99ae49eb24bdb3bf21977f",
            "EVVENIA S.A.",
            "2.5.4.15"));
    }
}
