/*
 * Resolves a host name to IP addresses, optionally through the given DNS server endpoints, and can
 * be cancelled.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces
{
    public interface IDnsResolver
    {
        Task<IReadOnlyCollection<IPAddress>> Resolve(string host, IPEndPoint[] dns = null, CancellationToken token = default);
    }
}
