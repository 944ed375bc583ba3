/*
 * Declares asynchronous fetching of IServers and an asynchronous server-list update from one
 * ServerDescription.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IUpdateServersService
    {
        Task<IServers> GetServers();

        Task UpdateServerList(ServerDescription server);
    }
}
