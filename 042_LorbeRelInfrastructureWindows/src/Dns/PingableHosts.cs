/*
 * Appends two fixed pingable hosts after the addresses of another host source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Windows.Dns;

public class PingableHosts : IDnsHosts
{
    private readonly IDnsHosts _talbeZoHosts;

    public PingableHosts(IDnsHosts talbeZoHosts)
    {
        _talbeZoHosts = talbeZoHosts;
    }

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        // The isOpenVpn argument is not passed on, so the inner source is always asked with its
        // default.
        return (await _talbeZoHosts.Addresses())
            .Concat(new List<string> { ConstResources.PingableHost1, ConstResources.PingableHost2 }).ToList();
    }
}
