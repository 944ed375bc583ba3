/*
 * Returns the certificate of the last chain element, which is the root once Build has run; an
 * empty chain gives index -1 and the lookup fails.
 */
using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Extensions
{
    public static class CertificateExtensions
    {
        public static X509Certificate2 GetRootCertificate(this X509Chain chain)
        {
            return chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
        }
    }
}
