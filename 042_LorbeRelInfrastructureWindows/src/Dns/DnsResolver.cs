using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Heijden.DNS;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Infrastructure.Windows.Dns;

/// <summary>
/// Resolves a host through the given DNS servers, or through the system's resolver when none are
/// given.
/// </summary>
public class DnsResolver : IDnsResolver
{
    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, IPEndPoint[] dns = null, CancellationToken token = default)
    {
        if (dns == null || dns.Length == 0)
        {
            return await System.Net.Dns.GetHostAddressesAsync(host, token).ConfigureAwait(false);
        }

        return await Task.Run(() => new Resolver(dns).Resolve(host).AddressList, token).ConfigureAwait(false);
    }
}
