/*
 * Declares a cancellable async fetch that returns every dedicated server as an array.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

namespace LorbeRel.Infrastructure.Servers.Api;

public interface IDedicatedServerProvider
{
    Task<DedicatedServer[]> GetAll(CancellationToken ct);
}
