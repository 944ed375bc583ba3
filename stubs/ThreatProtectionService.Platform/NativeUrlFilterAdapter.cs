// Stand-in for the native web filter library (libmangler) behind ThreatProtection.Wrapper, which is not
// built here: starting it fails as a missing library does, and it holds no stats or filters.
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtectionService.Platform
{
    public class NativeUrlFilterAdapter : IUrlProtectionAdapter
    {
        public void Init() => throw new DllNotFoundException("libmangler is not available on this machine");
        public void Start() => throw new DllNotFoundException("libmangler is not available on this machine");
        public void Stop() { }
        public void Shutdown() { }
        public void SetToken(string token) { }
        public void SetEndpoint(string apiEndpoint) { }
        public Referrer[] GetReferrers(DateTime sinceDateTime) => [];
        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime) => [];
        public UrlCategory[] GetCategories() => [];
        public void SetCategoryEnable(int categoryId, bool enabled) { }
        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state) { }
        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state) { }
        public void SetReferrerFilter(int referrerId, ReferrerFilterState state) { }
        public void ClearFilters() { }
        public void ClearFilters(int referrerId) { }
        public void ClearStats() { }
        public void ClearStats(int referrerId) { }
        public string Version() => string.Empty;
    }
}
