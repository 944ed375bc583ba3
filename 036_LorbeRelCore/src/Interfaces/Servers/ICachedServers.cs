/*
 * Adds cache writes to the server list: add or update several, replace all, remove by id.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface ICachedServers : IServers
    {
        Task AddOrUpdateServer(params ServerDescription[] server);
        Task OverrideCacheAsync(ServerDescription[] servers);
        Task RemoveServerFromCache(int serverId);
    }
}
