/*
 * For a server group it checks connection compatibility, optionally with snooze, and picks the VPN
 * protocol. It also resolves which features to turn off through dialogs.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Interfaces.Connection
{
    public interface IConnectionCompatibilityService
    {
        Task<bool> ResolveConnectionCompatibilites(ServerGroup serverGroup, bool snooze);
        Task<VpnProtocol> ResolveConnectionProtocol(ServerGroup serverGroup);
        Task ResolveFeatureTurnOffByDialogs();
    }
}
