/*
 * Decides asynchronously whether post-quantum is on for a given server and query.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IPostQuantumPolicy
    {
        Task<bool> IsPostQuantumEnabled(ServerDescription server, VpnServerQuery query);
    }
}
