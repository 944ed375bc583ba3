/*
 * Resolves a host by building a port-53 endpoint from every address that ITalbeZoHosts returns and
 * handing those endpoints to IDnsResolver.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

/// <summary>
/// Asks the provider's own DNS servers (port 53) for a host's addresses, through the app's DNS
/// resolver.
/// </summary>
public sealed class TalbeZoResolver : ITalbeZoResolver
{
    private readonly ITalbeZoHosts _talbeZoHosts;
    private readonly IDnsResolver _dnsResolver;

    public TalbeZoResolver(ITalbeZoHosts talbeZoHosts, IDnsResolver dnsResolver)
    {
        _talbeZoHosts = talbeZoHosts;
        _dnsResolver = dnsResolver;
    }

    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken cancellationToken)
    {
        // IPAddress.Parse throws FormatException on a malformed entry, which fails the whole
        // resolve; an empty address list gives an empty server array.
        var servers = (await _talbeZoHosts.Addresses().ConfigureAwait(false))
            .Select(address => new IPEndPoint(IPAddress.Parse(address), 53))
            .ToArray();
        return await _dnsResolver.Resolve(host, servers, cancellationToken).ConfigureAwait(false);
    }
}
