/*
 * Declares picking from locally held servers: the best N ordered for a query, all matches, lookups
 * by one id or several, and adding or updating entries.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface ILocalServerPicker
    {
        Task<ServerDescription[]> GetBestServersOrdered(VpnServerQuery vpnServerQuery, int serverAmount);

        Task<ServerDescription[]> GetFilteredServers(VpnServerQuery vpnServerQuery);

        Task<ServerDescription> GetServerById(int id);

        Task<ServerDescription[]> GetServersByIds(int[] ids);

        Task AddOrUpdateServer(params ServerDescription[] server);
    }
}
