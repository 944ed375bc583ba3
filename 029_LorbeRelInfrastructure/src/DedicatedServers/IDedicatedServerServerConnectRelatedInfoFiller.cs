/*
 * Async contract that fills a given ServerConnectRelatedInfo in place using a dedicated server
 * UUID.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.DedicatedServers;

public interface IDedicatedServerServerConnectRelatedInfoFiller
{
    Task Fill(ServerConnectRelatedInfo serverInfo, string dedicatedServerUuid, CancellationToken ct);
}
