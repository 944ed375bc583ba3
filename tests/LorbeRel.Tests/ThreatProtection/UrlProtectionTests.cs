/*
 * Builds the threat protection service's container, resolves URL protection and checks two start
 * paths. With a token, it starts and reports a site's URL under its category with the filter state
 * just set. Without a token, it stays off and has nothing to report.
 */
using Autofac;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.Settings;

namespace LorbeRel.Tests.ThreatProtection;

/// <summary>
/// The service's URL protection as its start wires it, over 072's binding and the native web filter library's stand-in
/// (stubs/libmangler), which holds one site (3) that loaded a malware URL (7).
/// </summary>
[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class UrlProtectionTests
{
    [Fact]
    public async Task Started_protection_reports_a_sites_url_under_its_category_with_the_filter_set()
    {
        using var service = ContainerProvider.BuildContainer();
        // Settings are stored before URL protection is resolved, with a temporary protection
        // folder and a loopback monitoring endpoint.
        service.Resolve<IThreatProtectionSettingsStore>().Update(new ThreatProtectionSettings
        {
            ThreatProtectionFolderPath = Path.Combine(Path.GetTempPath(), "tp-tests"), UrlMonitoringEndpoint = "http://127.0.0.1:1/",
        });
        var protection = service.Resolve<IUrlProtection>();
        // The token is set before Start; the second test shows that Start without one leaves
        // IsStarted false.
        protection.SetToken("token");
        await protection.Start();

        // The filter is set before the lookup, so the URL must come back in the Allowed state.
        protection.SetReferrerUrlFilter(3, 7, ReferrerFilterState.Allowed);
        // Asks for entries from the last day and expects exactly one site entry holding exactly
        // one URL.
        var info = protection.GetReferrerInfo(3, DateTime.UtcNow.AddDays(-1)).Single();
        var url = info.Urls.Single();

        Assert.True(protection.IsStarted);
        Assert.Equal(("malware", "http://malware.test/x", ReferrerFilterState.Allowed), (info.Category, url.Url, url.FilterState));
        // Protection is stopped explicitly before the container is disposed.
        await protection.Stop();
    }

    [Fact]
    public async Task Start_without_token_leaves_protection_off()
    {
        using var service = ContainerProvider.BuildContainer();
        var protection = service.Resolve<IUrlProtection>();
        await protection.Start();

        Assert.False(protection.IsStarted);
        // A protection that never started reports no entries for the site.
        Assert.Empty(protection.GetReferrerInfo(3, DateTime.UtcNow.AddDays(-1)));
    }
}
