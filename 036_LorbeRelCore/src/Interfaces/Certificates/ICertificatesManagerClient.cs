/*
 * Asynchronously adds an X509Certificate2 to the trusted certificates.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Certificates
{
    public interface ICertificatesManagerClient
    {
        Task AddTrustedCertificate(X509Certificate2 cert);
    }
}
