/*
 * Contract for an asynchronous favourites migration run against the servers.
 */
using LorbeRel.Core.Interfaces.Servers;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IFavouritesMigration
    {
        Task Migrate(IServers servers);
    }
}
