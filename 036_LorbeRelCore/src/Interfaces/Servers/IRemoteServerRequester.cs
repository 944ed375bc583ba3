/*
 * Remote requests for the best servers for a query up to a count, and for one server by id; both
 * tokens default.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IRemoteServerRequester
    {
        Task<ApiRecommendedServerDescriptions> GetBestServers(VpnServerQuery vpnServerQuery, int count, CancellationToken cts = default);

        Task<ServerDescription> GetServerById(int id, CancellationToken cts = default);
    }
}
