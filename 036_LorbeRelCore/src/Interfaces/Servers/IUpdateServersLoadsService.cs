/*
 * Declares one asynchronous call whose result is server load data as an IServers value.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IUpdateServersLoadsService
    {
        Task<IServers> GetServersLoads();
    }
}
