/*
 * Declares one asynchronous operation that takes an X509Certificate2 to add as trusted.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Certificates;

public interface ICertificatesGrpc
{
    Task AddTrustedCertificate(X509Certificate2 cert);
}
