namespace Melranex.Common.Classes
{
    /// <summary>
    /// Expected signer of an installer: thumbprint, subject name and issuer policy OID.
    /// </summary>
    public class Certification
    {
        public string CertificateThumbprint { get; set; }
        public string CertificateName { get; set; }
        public string IssuerOid { get; set; }
    }
}
