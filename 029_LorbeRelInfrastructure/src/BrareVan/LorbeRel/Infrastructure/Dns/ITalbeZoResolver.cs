using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

/// <summary>
/// Resolves a host name through the Melranex resolver rather than the system one.
/// </summary>
public interface ITalbeZoResolver
{
    Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken cancellationToken);
}
