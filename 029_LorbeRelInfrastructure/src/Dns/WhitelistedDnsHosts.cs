using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Dns;

/// <summary>
/// The Threat Protection (CyberSec) hosts together with the Meshnet hosts (custom DNS when enabled,
/// then the defaults), without blanks or duplicates.
/// </summary>
public class WhitelistedDnsHosts : IWhitelistedDnsHosts
{
    private readonly ICyberSecDnsHosts _cyberSecDnsHosts;
    private readonly IMeshnetDnsHosts _meshnetDnsHosts;

    public WhitelistedDnsHosts(ICyberSecDnsHosts cyberSecDnsHosts, IMeshnetDnsHosts meshnetDnsHosts)
    {
        _cyberSecDnsHosts = cyberSecDnsHosts;
        _meshnetDnsHosts = meshnetDnsHosts;
    }

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        var cyberSecHosts = await _cyberSecDnsHosts.Addresses(isOpenVpn);
        var meshnetHosts = await _meshnetDnsHosts.Addresses(isOpenVpn);

        return cyberSecHosts.Concat(meshnetHosts)
            .Where(host => !string.IsNullOrWhiteSpace(host))
            .Distinct()
            .ToArray();
    }
}
