/*
 * Decides from an X509Chain and its SslPolicyErrors whether the root certificate is accepted.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Interfaces.Certificates
{
    public interface ICertificateValidator
    {
        bool ValidateRootCertificate(X509Chain chain, SslPolicyErrors errors);
    }
}
