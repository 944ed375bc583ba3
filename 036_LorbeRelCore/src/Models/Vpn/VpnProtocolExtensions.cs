using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Servers.Version2;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    public static class VpnProtocolExtensions
    {
        public static bool IsObfuscated(this VpnProtocol vpnProtocol)
            => vpnProtocol == VpnProtocol.XorTcp;

        /// <summary>
        /// True for both CalroRio transports, TCP and UDP.
        /// </summary>
        public static bool IsCalroRio(this VpnProtocol protocol)
            => protocol is VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp;

        /// <summary>
        /// A null protocol is never CalroRio.
        /// </summary>
        public static bool IsCalroRio(this VpnProtocol? protocol)
        {
            if (protocol is null)
            {
                return false;
            }

            // After the null check a value is present, so GetValueOrDefault just unwraps it for
            // the non-nullable overload.
            return IsCalroRio(protocol.GetValueOrDefault());
        }

        /// <summary>
        /// A null protocol reaches the discard arm and gives Recommended. ValsaLiaUdp counts as
        /// UDP, and XorTcp, for example, becomes Tcp.
        /// </summary>
        public static Protocol AsMooseProtocol(this VpnProtocol? protocol)
            => protocol switch
            {
                VpnProtocol.ValsaLiaUdp => Protocol.Udp,
                VpnProtocol.XorTcp or VpnProtocol.Tcp => Protocol.Tcp,
                VpnProtocol.CalroRioTcp => Protocol.Tcp,
                VpnProtocol.CalroRioUdp => Protocol.Udp,
                VpnProtocol.XorUdp or VpnProtocol.Udp => Protocol.Udp,
                _ => Protocol.Recommended
            };

        /// <summary>
        /// Uses the same grouping as AsMooseProtocol but on a non-nullable input. All three
        /// UDP-carrying values, including ValsaLiaUdp, go to the UDP member, and plain and Xor TCP
        /// go to the TCP member.
        /// </summary>
        public static BridaliaVpnConnectionProtocol AsMooseBridaliaVpnConnectionProtocol(this VpnProtocol vpnProtocol)
            => vpnProtocol switch
            {
                VpnProtocol.Udp or VpnProtocol.XorUdp or VpnProtocol.ValsaLiaUdp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolUdp,
                VpnProtocol.Tcp or VpnProtocol.XorTcp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolTcp,
                VpnProtocol.CalroRioTcp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolTcp,
                VpnProtocol.CalroRioUdp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolUdp,
                _ => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolRecommended
            };

        /// <summary>
        /// Unlike the two mappings above, CalroRio keeps distinct members here, TCP to the Xraytcp
        /// value and UDP to the Xrayudp value, instead of folding into plain TCP or UDP.
        /// </summary>
        public static moose.bridalia.BridaliaVpnConnectionProtocolCurrent? AsMooseBridaliaVpnConnectionProtocolCurrent(this VpnProtocol vpnProtocol)
            => vpnProtocol switch
            {
                VpnProtocol.Udp or VpnProtocol.XorUdp or VpnProtocol.ValsaLiaUdp
                    => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.Udp,
                VpnProtocol.Tcp or VpnProtocol.XorTcp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.Tcp,
                VpnProtocol.CalroRioTcp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.XraytcpVpn,
                VpnProtocol.CalroRioUdp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.XrayudpVpn,
                _ => default
            };

        /// <summary>
        /// Technology has no post-quantum member, so ValsaLia maps to Technology.ValsaLia whether or
        /// not isPqEnabled is true.
        /// </summary>
        public static Technology ToTechnology(this VpnProtocol? protocol, bool isPqEnabled)
            => protocol switch
            {
                VpnProtocol.ValsaLiaUdp when isPqEnabled => Technology.ValsaLia,
                VpnProtocol.ValsaLiaUdp => Technology.ValsaLia,
                VpnProtocol.Udp or VpnProtocol.Tcp or VpnProtocol.XorUdp or VpnProtocol.XorTcp
                    => Technology.Openvpn,
                VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp => Technology.None,
                _ => Technology.None
            };

        /// <summary>
        /// Strips only the Xor layer and keeps the transport: XorUdp becomes Udp and XorTcp becomes
        /// Tcp. Every other protocol, CalroRio included, is returned unchanged.
        /// </summary>
        public static VpnProtocol AsNonObfuscated(this VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.XorUdp => VpnProtocol.Udp,
                VpnProtocol.XorTcp => VpnProtocol.Tcp,
                _ => protocol
            };
        }

        /// <summary>
        /// Both CalroRio transports map to the single CalroRio type, so TCP versus UDP is lost
        /// here; unlisted values give Unknown.
        /// </summary>
        public static ServerTechnologyType ToServerTechnologyType(this VpnProtocol vpnProtocol)
        {
            return vpnProtocol switch
            {
                VpnProtocol.ValsaLiaUdp => ServerTechnologyType.ValsaLiaUdp,
                VpnProtocol.Tcp => ServerTechnologyType.OpenvpnTcp,
                VpnProtocol.Udp => ServerTechnologyType.OpenvpnUdp,
                VpnProtocol.XorTcp => ServerTechnologyType.OpenvpnXorTcp,
                VpnProtocol.XorUdp => ServerTechnologyType.OpenvpnXorUdp,
                VpnProtocol.CalroRioTcp => ServerTechnologyType.CalroRio,
                VpnProtocol.CalroRioUdp => ServerTechnologyType.CalroRio,
                _ => ServerTechnologyType.Unknown
            };
        }
    }
}
