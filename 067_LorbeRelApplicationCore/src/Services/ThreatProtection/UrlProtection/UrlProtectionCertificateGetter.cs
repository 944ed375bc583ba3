/*
 * Supplies the URL-protection certificate and private key. It reuses the installed certificate for
 * the fixed issuer while it stays valid beyond a 30-day margin; otherwise it asks the settings
 * client to generate one. A generated certificate replaces every earlier one from that issuer in
 * the personal store and is returned directly.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Application.Core.Services.ThreatProtection.UrlProtection
{
    public class UrlProtectionCertificateGetter : IUrlProtectionCertificateGetter
    {
        public const string Issuer = "LorbeRel S.A. ThreatProtection";
        public const int DaysToInvalidateOldCertificate = 30;
        private readonly IPersonalCertificateStore _certificateStore;
        private readonly IThreatProtectionSettingsClient _threatProtectionSettings;

        public UrlProtectionCertificateGetter(IPersonalCertificateStore certificateStore, IThreatProtectionSettingsClient threatProtectionSettings)
        {
            _certificateStore = certificateStore;
            _threatProtectionSettings = threatProtectionSettings;
        }

        public async Task<CertificateWithPrivateKey> GetCertificate()
        {
            var certificate = _certificateStore.GetInstalled(Issuer);

            if (!CertificateIsValid(certificate))
            {
                var generatedCertificate = await _threatProtectionSettings.GenerateCertificate(Issuer);
                if (generatedCertificate == null)
                {
                    // Throwing before the delete leaves the current installed certificate in place
                    // when generation fails.
                    throw new InvalidOperationException("Unable to generate certificate");
                }

                _certificateStore.DeleteIssuedCertificates(Issuer);
                _certificateStore.InstallCertificate(generatedCertificate);

                return generatedCertificate;
            }

            return new CertificateWithPrivateKey()
            {
                Certificate = certificate.Certificate,
                PrivateKey = certificate.PrivateKey,
            };
        }

        public bool CertificateIsValid(CurrentPrivateCertificate currentCertificate)
        {
            // A certificate expiring 20 days from now fails, since now plus 30 days is later, and
            // gets regenerated; a null one fails too.
            return currentCertificate != null
                   && currentCertificate.ValidUntil > DateTime.Now.AddDays(DaysToInvalidateOldCertificate);
        }
    }
}
