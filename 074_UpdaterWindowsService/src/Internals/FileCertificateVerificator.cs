/*
 * Decides whether a file may be trusted in two steps: first the platform signature check must
 * report kOk, and then the signer's certificate must match the one held in the instance. Create
 * builds an instance with a fixed thumbprint, name and OID, while the constructor accepts any
 * CertificateInfo. A failing step logs a warning and returns false at once, so the certificate
 * match is never tried on a broken signature.
 */
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Common.Validation.FileSigning;
using Melranex.Common.Validation.FileSigning.Enums;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    internal class FileCertificateVerificator : ICertificateVerificator
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly CertificateInfo _cert;

        public FileCertificateVerificator(CertificateInfo cert)
        {
            _cert = cert;
        }

        /// <summary>
        /// Factory that fixes the expected certificate; the three strings go straight into
        /// CertificateInfo in thumbprint, name, OID order.
        /// </summary>
        public static FileCertificateVerificator Create()
        {
            return new FileCertificateVerificator(new CertificateInfo(
                // Updater certificate
                "47b77b8d91fe90dec43731694f8d2e561dbeed08",
                "lorberel s.a.",
                "2.5.4.15"));
        }

        public bool VerifyFileSignature(string fileName)
        {
            _logger.Debug("Checking file's signing and certificate...");
            var result = FileSigningValidator.VerifyFileSignature(fileName);

            _logger.Debug("File signature check result: {verificationResult}", result);
            if (result != FileSignatureVerificationResult.kOk)
            {
                _logger.Warn("File's signature is invalid!");
                return false;
            }

            // A fresh CertificateInfo is built from the stored fields on each call, so the
            // validator never receives the instance held in _cert.
            var certCorrect = FileSigningValidator.IsValidSigning(fileName, new CertificateInfo(
                _cert.CertificateThumbprint,
                _cert.CertificateName,
                _cert.IssuerOid));

            if (!certCorrect)
            {
                _logger.Warn("File's certificate is invalid!");
                return certCorrect;
            }

            _logger.Debug("File's certificate is valid");
            return certCorrect;
        }
    }
}
