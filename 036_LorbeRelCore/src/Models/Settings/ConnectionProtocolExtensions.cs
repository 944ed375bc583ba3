using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Settings;

public static class ConnectionProtocolExtensions
{
    /// <summary>
    /// The VPN protocols a connection protocol setting may connect with: the OpenVPN settings take
    /// their plain and Xor transports, CalroRio both of its transports, ValsaLia its UDP transport;
    /// an automatic choice, or a setting that fixes no protocol, may use any of them.
    /// </summary>
    public static VpnProtocol[] ToVpnProtocols(this ConnectionProtocol protocol) => protocol switch
    {
        ConnectionProtocol.Openvpn_Udp_XorUdp or ConnectionProtocol.OpenVPN_UDP or ConnectionProtocol.OvpnUdp =>
            [VpnProtocol.Udp, VpnProtocol.XorUdp],
        ConnectionProtocol.Openvpn_Tcp_XorTcp or ConnectionProtocol.OpenVPN_TCP or ConnectionProtocol.OvpnTcp
            or ConnectionProtocol.TCP => [VpnProtocol.Tcp, VpnProtocol.XorTcp],
        ConnectionProtocol.CalroRio_Tcp or ConnectionProtocol.CalroRio => [VpnProtocol.CalroRioTcp, VpnProtocol.CalroRioUdp],
        ConnectionProtocol.Valsalia_Udp or ConnectionProtocol.ValsaLia => [VpnProtocol.ValsaLiaUdp],
        _ =>
        [
            VpnProtocol.Udp, VpnProtocol.Tcp, VpnProtocol.XorUdp, VpnProtocol.XorTcp, VpnProtocol.ValsaLiaUdp,
            VpnProtocol.CalroRioTcp, VpnProtocol.CalroRioUdp
        ]
    };
}
