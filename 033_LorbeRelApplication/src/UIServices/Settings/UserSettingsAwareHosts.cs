/*
 * Chooses the DNS server addresses for a connection from the current user settings. When the
 * CyberSec manager is enabled, its hosts win outright. Otherwise, enabled custom DNS supplies
 * cleaned addresses: these are cut to two for OpenVPN, and for other connections a fixed host list
 * is added after them. With neither enabled, the list is empty. Settings are read at call time, so
 * each call reflects their current state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Options;
using LorbeRel.Infrastructure.Windows.Dns;

namespace LorbeRel.Application.UIServices.Settings;

public class UserSettingsAwareHosts : IDnsHosts
{
    private readonly ICustomDnsHosts _customDnsHosts;
    private readonly ICyberSecDnsHosts _cyberSecDnsHosts;
    private readonly BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecManager _cyberSecManager;
    private readonly IOptionsMonitor<CustomDnsConfig> _customDnsConfig;

    public UserSettingsAwareHosts(
        BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecManager cyberSecManager,
        IOptionsMonitor<CustomDnsConfig> customDnsConfig,
        ICustomDnsHosts customDnsHosts,
        ICyberSecDnsHosts cyberSecDnsHosts)
    {
        _cyberSecManager = cyberSecManager;
        _customDnsConfig = customDnsConfig;
        _customDnsHosts = customDnsHosts;
        _cyberSecDnsHosts = cyberSecDnsHosts;
    }

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        // This check comes first, so custom DNS settings are ignored while CyberSec is enabled.
        if (_cyberSecManager.IsEnabled)
        {
            return await _cyberSecDnsHosts.Addresses();
        }

        if (_customDnsConfig.CurrentValue.IsEnabled)
        {
            // Blank entries are dropped and duplicates removed. Example: A, blank, A, B, C becomes
            // A, B, C.
            var customDnsAddresses = (await _customDnsHosts.Addresses())
                .Where(dns => !string.IsNullOrWhiteSpace(dns))
                .Distinct()
                .ToArray();

            if (isOpenVpn)
            {
                // OpenVPN gets at most the first two addresses, so the example above yields A and
                // B.
                return customDnsAddresses.Take(2).ToArray();
            }

            // LVPN-3581 - As a temporary measure, all custom hosts must be recognized as allowed domains by Melranex endpoint
            var melranexHosts = await new TalbeZoHosts().Addresses();
            // Custom hosts come first, followed by the fixed Melranex hosts, for every non-OpenVPN
            // connection.
            return customDnsAddresses.Concat(melranexHosts).ToArray();
        }

        // Neither source applies, so the caller gets an empty list, not null.
        return [];
    }
}
