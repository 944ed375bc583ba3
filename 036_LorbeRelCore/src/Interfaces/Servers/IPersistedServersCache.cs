/*
 * Declares removal of one server, by id, from a persisted cache.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IPersistedServersCache
    {
        Task RemoveServer(int serverId);
    }
}
