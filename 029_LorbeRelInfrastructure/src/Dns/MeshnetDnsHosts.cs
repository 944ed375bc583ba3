/*
 * Supplies the DNS server list for meshnet connections: custom DNS addresses when the custom DNS
 * option is enabled, followed by two fixed default hosts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Dns;

public class MeshnetDnsHosts : IMeshnetDnsHosts, IDnsHosts
{
    public MeshnetDnsHosts(
        ICustomDnsHosts customDnsHosts,
        IOptionsMonitor<CustomDnsConfig> customDnsConfig)
    {
        _customDnsHosts = customDnsHosts;
        _customDnsConfig = customDnsConfig;
    }

    private readonly IEnumerable<string> _defaultDnsHost = new[]
    {
        "203.0.113.100",
        "203.0.113.101"
    };

    private readonly ICustomDnsHosts _customDnsHosts;
    private readonly IOptionsMonitor<CustomDnsConfig> _customDnsConfig;

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        IReadOnlyList<string> customDns = Array.Empty<string>();
        // CurrentValue is read on each call, so a change to the option applies to the next lookup.
        if (_customDnsConfig.CurrentValue.IsEnabled)
        {
            customDns = await _customDnsHosts.Addresses();
        }

        return customDns.Concat(_defaultDnsHost).SafeToArray();
    }
}
