/*
 * Connection flow settings with asynchronous accessors: the VPN and connection protocols,
 * connection type, server query, and the startup-connect and post-quantum flags. Cached exposes a
 * ConnectionFlowConfig synchronously.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IConnectionFlowConfigStore
{
    ConnectionFlowConfig Cached { get; }
    Task<LorbeRel.Core.Models.Vpn.VpnProtocol> GetVpnProtocol();
    Task SetVpnProtocol(LorbeRel.Core.Models.Vpn.VpnProtocol value);
    /// <summary>
    /// A value read back may print under an alias such as OpenVPN_UDP, since aliases share values
    /// like 10 with Openvpn_Udp_XorUdp.
    /// </summary>
    Task<ConnectionProtocol> GetConnectionProtocol();
    Task SetConnectionProtocol(ConnectionProtocol value);
    Task<LorbeRel.Core.Models.UiStates.ConnectionType> GetConnectionType();
    Task SetConnectionType(LorbeRel.Core.Models.UiStates.ConnectionType value);
    Task<LorbeRel.Core.Models.Servers.VpnServerQuery> GetConnectionQuery();
    Task SetConnectionQuery(LorbeRel.Core.Models.Servers.VpnServerQuery value);
    Task<bool> GetShouldConnectAfterStartup();
    Task SetShouldConnectAfterStartup(bool value);
    Task<bool> GetPostQuantumCryptographyEnabled();
    Task SetPostQuantumCryptographyEnabled(bool value);
}
