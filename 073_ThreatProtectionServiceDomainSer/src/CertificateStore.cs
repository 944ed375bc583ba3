/*
 * Checks and cleans up the certificate used for threat protection, working through a personal
 * store and a root store. RemoveOldCertificates asks both stores to delete old certificates issued
 * under one fixed issuer name. StoredCertIsValid reads that issuer's installed certificate from
 * the root store only.
 */
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.Certificate;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Domain.Services.UrlProtection
{
    /// <inheritdoc />
    public class CertificateStore : ICertificateStore
    {
        /// <summary>
        /// Safety margin in days: a certificate that expires within this window already counts as
        /// invalid.
        /// </summary>
        public const int DaysToInvalidateOldCertificate = 30;

        private readonly IPersonalCertificateStore _personalStore;
        private readonly IRootCertificateStore _rootCertificateStore;

        public CertificateStore(IPersonalCertificateStore personalStore, IRootCertificateStore rootCertificateStore)
        {
            _personalStore = personalStore;
            _rootCertificateStore = rootCertificateStore;
        }

        public void RemoveOldCertificates()
        {
            _personalStore.DeleteOldIssuedCertificates("LorbeRel S.A. ThreatProtection");
            _rootCertificateStore.DeleteOldIssuedCertificates("LorbeRel S.A. ThreatProtection");
        }

        public bool StoredCertIsValid()
        {
            // A null result is reported as invalid rather than causing an exception.
            CertificateWithExpiration currentCertificateWithExpiration = _rootCertificateStore.GetInstalled("LorbeRel S.A. ThreatProtection");

            return CertificateIsValid(currentCertificateWithExpiration);
        }

        /// <summary>
        /// Strict comparison against local time plus the margin: a certificate ending exactly 30
        /// days from now returns false, and one ending 31 days from now returns true.
        /// </summary>
        private bool CertificateIsValid(CertificateWithExpiration currentCertificateWithExpiration) =>
            currentCertificateWithExpiration != null &&
            currentCertificateWithExpiration.ValidUntil > System.DateTime.Now.AddDays(DaysToInvalidateOldCertificate);
    }
}
