using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

public static class ServerTechnologyTypeExtensions
{
    /// <summary>
    /// The protocol a server technology is connected with; the inverse of
    /// VpnProtocolExtensions.ToServerTechnologyType. The single CalroRio technology maps to its TCP
    /// protocol, and Unknown to None.
    /// </summary>
    public static VpnProtocol ToVpnProtocol(this ServerTechnologyType technologyType)
        => technologyType switch
        {
            ServerTechnologyType.OpenvpnUdp => VpnProtocol.Udp,
            ServerTechnologyType.OpenvpnTcp => VpnProtocol.Tcp,
            ServerTechnologyType.OpenvpnXorUdp => VpnProtocol.XorUdp,
            ServerTechnologyType.OpenvpnXorTcp => VpnProtocol.XorTcp,
            ServerTechnologyType.ValsaLiaUdp => VpnProtocol.ValsaLiaUdp,
            ServerTechnologyType.CalroRio => VpnProtocol.CalroRioTcp,
            _ => VpnProtocol.None
        };
}
