using NLog;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Core.Models.UrlMonitor;
using ThreatProtectionService.Domain.Services.UrlProtection;

namespace LorbeRel.Tests.ThreatProtection;

public class UrlProtectionTests
{
    [Fact]
    public async Task Started_protection_reports_url_category_and_blocks_malicious_url()
    {
        var filter = new FakeWebFilter();
        var protection = new UrlProtection(filter, Settings(), LogManager.CreateNullLogger());
        protection.SetToken("token");
        await protection.Start();

        var info = protection.GetReferrerInfo(3, DateTime.UtcNow.AddDays(-1)).Single();
        var url = info.Urls.Single();
        protection.SetReferrerUrlFilter(3, url.UrlId, ReferrerFilterState.Blocked);

        Assert.True(protection.IsStarted);
        Assert.Equal("Malicious", info.Category);
        Assert.Equal((3, 7, ReferrerFilterState.Blocked), filter.UrlFilter);
    }

    [Fact]
    public async Task Start_without_token_leaves_protection_off_and_ignores_filters()
    {
        var filter = new FakeWebFilter();
        var protection = new UrlProtection(filter, Settings(), LogManager.CreateNullLogger());
        await protection.Start();
        protection.SetReferrerUrlFilter(3, 7, ReferrerFilterState.Blocked);

        Assert.False(protection.IsStarted);
        Assert.False(filter.Started);
        Assert.Null(filter.UrlFilter);
    }

    /// <summary>The service's settings store, holding what the app sent.</summary>
    private static ThreatProtectionService.Infrastructure.Settings.ThreatProtectionSettingsStore Settings()
    {
        var store = new ThreatProtectionService.Infrastructure.Settings.ThreatProtectionSettingsStore();
        store.Update(new ThreatProtectionSettings { ThreatProtectionFolderPath = Path.Combine(Path.GetTempPath(), "tp-tests"), UrlMonitoringEndpoint = "http://127.0.0.1:1/" });
        return store;
    }

    /// <summary>Stands in for the native web filter library below the adapter interface.</summary>
    private sealed class FakeWebFilter : IUrlProtectionAdapter
    {
        public bool Started;
        public (int, int, ReferrerFilterState)? UrlFilter;
        public void Start() => Started = true;
        public void Stop() => Started = false;
        public void Shutdown() { }
        public void Init() { }
        public void SetToken(string token) { }
        public void SetEndpoint(string apiEndpoint) { }
        public Referrer[] GetReferrers(DateTime since) => [];
        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime since) =>
            [new() { Category = "Malicious", Urls = [new() { UrlId = 7, Url = "http://malware.test/x" }] }];
        public UrlCategory[] GetCategories() => [];
        public void SetCategoryEnable(int categoryId, bool enabled) { }
        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state) => UrlFilter = (referrerId, urlId, state);
        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state) { }
        public void SetReferrerFilter(int referrerId, ReferrerFilterState state) { }
        public void ClearFilters() { }
        public void ClearFilters(int referrerId) { }
        public void ClearStats() { }
        public void ClearStats(int referrerId) { }
        public string Version() => "";
    }
}
