// The web filter adapter over 072's Libmangler, the binding of the native web filter library (libmangler). The
// native library isn't built here, so each call fails as a missing library does (DllNotFoundException), except
// in the tests, whose output folder holds its stand-in (stubs/libmangler).
using ThreatProtection.Wrapper.UrlMonitor;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtectionService.Platform
{
    public class NativeUrlFilterAdapter : IUrlProtectionAdapter
    {
        private readonly Libmangler _libmangler;
        private readonly IThreatProtectionSettings _settings;

        public NativeUrlFilterAdapter(Libmangler libmangler, IThreatProtectionSettings settings)
        {
            _libmangler = libmangler;
            _settings = settings;
        }

        /// <summary>The issuer of the web filter's certificate, as the app's and the service's certificate stores name it.</summary>
        public const string CertificateIssuer = "LorbeRel S.A. ThreatProtection";

        /// <summary>
        /// The library gets the certificate it generates (072's GenerateCertificate); no part names the proxy port (0).
        /// </summary>
        public void Init()
        {
            var settings = _settings.Get();
            var certificate = _libmangler.GenerateCertificate(CertificateIssuer);
            _libmangler.Init(certificate.Public, certificate.Private, settings.ThreatProtectionFolderPath, settings.UrlMonitoringRefreshInterval,
                settings.AnalyticsDatabasePath, settings.ClientVersion, settings.ClientName, settings.IsProd, 0);
        }

        public void Start() => _libmangler.Start();
        public void Stop() => _libmangler.Stop();
        public void Shutdown() => _libmangler.Shutdown();
        public void SetToken(string token) => _libmangler.SetToken(token);
        public void SetEndpoint(string apiEndpoint) => _libmangler.SetEndpoint(apiEndpoint);
        public Referrer[] GetReferrers(DateTime sinceDateTime) => _libmangler.GetReferrers(sinceDateTime);
        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime) => _libmangler.GetReferrerInfo(refId, sinceDateTime);
        public UrlCategory[] GetCategories() => _libmangler.GetCategories();
        public void SetCategoryEnable(int categoryId, bool enabled) => _libmangler.SetCategoryEnable(categoryId, enabled);
        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state) => _libmangler.SetReferrerUrlFilter(referrerId, urlId, state);
        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state) => _libmangler.SetReferrerAllUrlsFilter(referrerId, state);
        public void SetReferrerFilter(int referrerId, ReferrerFilterState state) => _libmangler.SetReferrerFilter(referrerId, state);
        public void ClearFilters() => _libmangler.ClearFilters();
        public void ClearFilters(int referrerId) => _libmangler.ClearFilters(referrerId);
        public void ClearStats() => _libmangler.ClearStats();
        public void ClearStats(int referrerId) => _libmangler.ClearStats(referrerId);
        public string Version() => _libmangler.Version();
    }
}
