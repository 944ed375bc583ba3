/*
 * Picks the best server for a query as connection parameters, orders cached servers for a query,
 * and finds one by id.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IServerPicker
    {
        Task<VpnConnectionServerPickerParameters> PickBestServer(VpnServerQuery query, CancellationToken ct = default);

        Task<ServerDescription[]> CachedServersOrdered(VpnServerQuery query);

        Task<ServerDescription> GetServerById(int id, CancellationToken ct = default);
    }
}
