/*
 * Declares server API calls: recommendations, a server's status or details by id, and a list
 * capped by limit; only GetServerById lets the cancellation token default.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Core.Interfaces.Servers.Api;

public interface IServerProvider
{
    Task<ApiRecommendedServers> Recommended(RecommendedServerDto recommendedServer, CancellationToken token);
    Task<ServerStatus> GetServerStatus(int serverId, CancellationToken token);
    Task<ServerListPayload> GetServerList(CancellationToken token, int limit);
    Task<Server> GetServerById(int id, CancellationToken token = default(CancellationToken));
}
