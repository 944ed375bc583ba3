/*
 * Declares a cancellable async fetch of the server array from the API.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Repositories
{
    public interface IApiServers
    {
        Task<Server[]> Servers(CancellationToken token);
    }
}
