/*
 * Presents the connection settings through one set of asynchronous accessors. These cover the
 * protocol, connection type and server query, the startup-connect and post-quantum flags, and the
 * auto-connect, preferred-location and trusted Wi-Fi settings. The members match the connection
 * flow and connection preferences stores signature for signature, without a Cached property. On
 * top of them come two IfChanged setters that return bool and GetConnectionQueryOrDefault.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IConnectionConfigFacade
{
    Task<LorbeRel.Core.Models.Vpn.VpnProtocol> GetVpnProtocol();
    Task SetVpnProtocol(LorbeRel.Core.Models.Vpn.VpnProtocol value);
    Task<bool> SetVpnProtocolIfChanged(LorbeRel.Core.Models.Vpn.VpnProtocol value);
    Task<ConnectionProtocol> GetConnectionProtocol();
    Task SetConnectionProtocol(ConnectionProtocol value);
    Task<bool> SetConnectionProtocolIfChanged(ConnectionProtocol value);
    Task<LorbeRel.Core.Models.UiStates.ConnectionType> GetConnectionType();
    Task SetConnectionType(LorbeRel.Core.Models.UiStates.ConnectionType value);
    Task<LorbeRel.Core.Models.Servers.VpnServerQuery> GetConnectionQuery();
    Task<LorbeRel.Core.Models.Servers.VpnServerQuery> GetConnectionQueryOrDefault();
    Task SetConnectionQuery(LorbeRel.Core.Models.Servers.VpnServerQuery value);
    Task<bool> GetShouldConnectAfterStartup();
    Task SetShouldConnectAfterStartup(bool value);
    Task<bool> GetPostQuantumCryptographyEnabled();
    Task SetPostQuantumCryptographyEnabled(bool value);
    /// <summary>
    /// The array may hold alias names such as Wifi, which compare equal to OnUntrustedWifi because
    /// they share value 1.
    /// </summary>
    Task<AutoConnectType[]> GetSelectedAutoConnectTypes();
    Task SetSelectedAutoConnectTypes(AutoConnectType[] value);
    Task<LorbeRel.Core.Models.Servers.VpnServerQuery> GetPreferredLocationQuery();
    Task SetPreferredLocationQuery(LorbeRel.Core.Models.Servers.VpnServerQuery value);
    Task<bool> GetIsFastestChosenForPreferredLocation();
    Task SetIsFastestChosenForPreferredLocation(bool value);
    Task<string[]> GetTrustedWifiNetworks();
    Task SetTrustedWifiNetworks(string[] value);
}
