/*
 * Contract that asynchronously obtains a certificate with its private key and checks whether a
 * current certificate is still valid.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IUrlProtectionCertificateGetter
    {
        Task<CertificateWithPrivateKey> GetCertificate();
        bool CertificateIsValid(CurrentPrivateCertificate currentCertificate);
    }
}
