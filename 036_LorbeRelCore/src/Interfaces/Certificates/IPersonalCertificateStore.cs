/*
 * Contract for a store of personal certificates: install one with its private key, then fetch or
 * delete certificates by issuer.
 */
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Core.Interfaces.Certificates
{
    public interface IPersonalCertificateStore
    {
        void InstallCertificate(CertificateWithPrivateKey certification);
        CurrentPrivateCertificate GetInstalled(string issuer);
        void DeleteIssuedCertificates(string issuer);
    }
}
