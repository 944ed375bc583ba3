using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Enums;

namespace LorbeRel.Service.Vpn;

public interface IVpnManagerProvider
{
    /// <summary>
    /// Returns the manager used for OpenVPN connections.
    /// </summary>
    Task<IVpnManager> GetOpenVpnManager();
    /// <summary>
    /// Besides the manager, returns the tunnel library's version and implementation type that
    /// callers need for the lynx tunnel.
    /// </summary>
    Task<(IVpnManager vpnManager, string version, ValsaLiaImplementationType implementationType)> GetValsaliaManager();
}
