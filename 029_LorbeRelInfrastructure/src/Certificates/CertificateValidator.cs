using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using LorbeRel.Core.Interfaces.Certificates;

namespace LorbeRel.Infrastructure.Certificates
{
    /// <summary>
    /// Checks a server's certificate chain against the pinned root certificates (the static
    /// LorbeRel.Core.Tools.CertificateValidator) behind an interface.
    /// </summary>
    public class CertificateValidator : ICertificateValidator
    {
        public bool ValidateRootCertificate(X509Chain chain, SslPolicyErrors errors) =>
            LorbeRel.Core.Tools.CertificateValidator.ValidateRootCertificate(chain, errors);
    }
}
