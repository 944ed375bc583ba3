namespace Melranex.Common.Validation.FileSigning
{
    /// <summary>
    /// Expected identity of a file's signer. IssuerOid is searched for as a substring in the
    /// certificate policies text.
    /// </summary>
    public class CertificateInfo
    {
        public CertificateInfo(string certificateThumbprint, string certificateName, string issuerOid)
        {
            CertificateThumbprint = certificateThumbprint;
            CertificateName = certificateName;
            IssuerOid = issuerOid;
        }

        public string CertificateName { get; }

        public string CertificateThumbprint { get; }

        public string IssuerOid { get; }
    }
}
