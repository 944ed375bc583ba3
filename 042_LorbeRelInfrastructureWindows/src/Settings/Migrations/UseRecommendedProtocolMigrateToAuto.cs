using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

// ReSharper disable once CheckNamespace
namespace LorbeRel.Infrastructure.Windows.Settings.Migrations;

public static class UseRecommendedProtocolMigrateToAuto
{
    /// <summary>
    /// Overwrites ConnectionProtocol unconditionally; the settings argument is not used.
    /// </summary>
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        if (currentSettingsDto.UseRecommendedProtocol)
        {
            currentSettingsDto.ConnectionProtocol = ConnectionProtocol.Auto;
        }
        else
        {
            currentSettingsDto.ConnectionProtocol = VpnProtocolToConnectionProtocol(currentSettingsDto.VpnProtocol);
        }
    }
    
    /// <summary>
    /// Mixed fallbacks keep their first protocol, for example UdpTcp becomes UDP and TcpUdp becomes
    /// TCP; any unlisted value falls back to Auto.
    /// </summary>
    private static ConnectionProtocol VpnProtocolToConnectionProtocol(VpnProtocol protocol)
    {
        return protocol switch
        {
            VpnProtocol.Tcp => ConnectionProtocol.OpenVpnTcpLegacy,
            VpnProtocol.UdpTcp => ConnectionProtocol.OpenVpnUdpLegacy,
            VpnProtocol.Udp => ConnectionProtocol.OpenVpnUdpLegacy,
            VpnProtocol.TcpUdp => ConnectionProtocol.OpenVpnTcpLegacy,
            VpnProtocol.ValsaLia => ConnectionProtocol.ValsaLia,
            _ => ConnectionProtocol.Auto
        };
    }
}
