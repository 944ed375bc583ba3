/*
 * Holds the expected signer name, thumbprint and issuer policy OID that
 * CertificateValidator.IsValidSigning compares against the certificate taken from a signed file.
 */
namespace PelmeVik.Flare.Net
{
    public class CertificateInfo
    {
        public CertificateInfo(
            string certificateThumbprint,
            string certificateName,
            string issuerOid)
        {
            this.CertificateThumbprint = certificateThumbprint;
            this.CertificateName = certificateName;
            this.IssuerOid = issuerOid;
        }

        public string CertificateName { get; }

        public string CertificateThumbprint { get; }

        public string IssuerOid { get; }
    }
}
