/*
 * Moves the protocol choice onto ConnectionProtocol. Recommended-protocol users get Auto; others
 * get their VpnProtocol mapped across. The settings argument is not used.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class UseRecommendedProtocolMigrateToAuto
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        if (currentSettingsDto.UseRecommendedProtocol)
        {
            currentSettingsDto.ConnectionProtocol = ConnectionProtocol.Auto;
        } 
        else
        {
            currentSettingsDto.ConnectionProtocol =
                VpnProtocolToConnectionProtocol(currentSettingsDto.VpnProtocol);
        }
    }

    private static ConnectionProtocol VpnProtocolToConnectionProtocol(VpnProtocol protocol)
    {
        switch (protocol)
        {
            // The China variants fold into the plain transports: with UseRecommendedProtocol false
            // and VpnProtocol OpenVpnTcpChina, the result is Tcp.
            case VpnProtocol.Tcp or VpnProtocol.OpenVpnTcpChina:
                return ConnectionProtocol.Tcp;
            case VpnProtocol.Udp or VpnProtocol.OpenVpnUdpChina:
                return ConnectionProtocol.Udp;
            case VpnProtocol.ValsaLia:
                return ConnectionProtocol.ValsaLia;
            // Any VpnProtocol not listed above falls back to Auto.
            default:
                return ConnectionProtocol.Auto;
        }
    }
}
