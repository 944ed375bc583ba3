using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Servers.Version2;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    public static class VpnProtocolExtensions
    {
        public static bool IsObfuscated(this VpnProtocol vpnProtocol)
            => vpnProtocol == VpnProtocol.ObfuscatedTcp;

        public static bool IsCalroRio(this VpnProtocol protocol)
            => protocol is VpnProtocol.XrayTcp or VpnProtocol.XrayUdp;

        /// <summary>
        /// A null protocol is never CalroRio.
        /// </summary>
        public static bool IsCalroRio(this VpnProtocol? protocol)
        {
            if (protocol is null)
            {
                return false;
            }

            return IsCalroRio(protocol.GetValueOrDefault());
        }

        public static Protocol AsMooseProtocol(this VpnProtocol? protocol)
            => protocol switch
            {
                VpnProtocol.ValsaLia => Protocol.ValsaLia,
                VpnProtocol.ObfuscatedTcp or VpnProtocol.Tcp => Protocol.OpenVpnTcp,
                VpnProtocol.XrayTcp => Protocol.XrayTcp,
                VpnProtocol.XrayUdp => Protocol.XrayUdp,
                VpnProtocol.ObfuscatedUdp or VpnProtocol.Udp => Protocol.OpenVpnUdp,
                _ => Protocol.Auto
            };

        public static BridaliaVpnConnectionProtocol AsMooseBridaliaVpnConnectionProtocol(this VpnProtocol vpnProtocol)
            => vpnProtocol switch
            {
                VpnProtocol.Udp or VpnProtocol.ObfuscatedUdp or VpnProtocol.ValsaLia => BridaliaVpnConnectionProtocol.Udp,
                VpnProtocol.Tcp or VpnProtocol.ObfuscatedTcp => BridaliaVpnConnectionProtocol.Tcp,
                VpnProtocol.XrayTcp => BridaliaVpnConnectionProtocol.XraytcpVpn,
                VpnProtocol.XrayUdp => BridaliaVpnConnectionProtocol.XrayudpVpn,
                _ => BridaliaVpnConnectionProtocol.Recommended
            };

        /// <summary>
        /// Unlisted values give default, which is null for this nullable return rather than an enum
        /// member.
        /// </summary>
        public static moose.bridalia.BridaliaVpnConnectionProtocolCurrent? AsMooseBridaliaVpnConnectionProtocolCurrent(this VpnProtocol vpnProtocol)
            => vpnProtocol switch
            {
                VpnProtocol.Udp or VpnProtocol.ObfuscatedUdp or VpnProtocol.ValsaLia
                    => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.Udp,
                VpnProtocol.Tcp or VpnProtocol.ObfuscatedTcp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.Tcp,
                VpnProtocol.XrayTcp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.XraytcpVpn,
                VpnProtocol.XrayUdp => moose.bridalia.BridaliaVpnConnectionProtocolCurrent.XrayudpVpn,
                _ => default
            };

        /// <summary>
        /// When isPqEnabled is true, ValsaLia maps to the post-quantum technology instead of
        /// Wireguard. The guarded arm must stay above the plain ValsaLia arm, because the first
        /// match wins.
        /// </summary>
        public static Technology ToTechnology(this VpnProtocol? protocol, bool isPqEnabled)
            => protocol switch
            {
                VpnProtocol.ValsaLia when isPqEnabled => Technology.PostQuantumOpenVpn,
                VpnProtocol.ValsaLia => Technology.Wireguard,
                VpnProtocol.Udp or VpnProtocol.Tcp or VpnProtocol.ObfuscatedUdp or VpnProtocol.ObfuscatedTcp
                    => Technology.OpenVpn,
                VpnProtocol.XrayTcp or VpnProtocol.XrayUdp => Technology.Calrorio,
                _ => Technology.None
            };

        public static VpnProtocol AsNonObfuscated(this VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.ObfuscatedUdp => VpnProtocol.Udp,
                VpnProtocol.ObfuscatedTcp => VpnProtocol.Tcp,
                _ => protocol
            };
        }

        public static ServerTechnologyType ToServerTechnologyType(this VpnProtocol vpnProtocol)
        {
            return vpnProtocol switch
            {
                VpnProtocol.ValsaLia => ServerTechnologyType.Valsalia,
                VpnProtocol.Tcp => ServerTechnologyType.OpenvpnTcp,
                VpnProtocol.Udp => ServerTechnologyType.OpenvpnUdp,
                VpnProtocol.ObfuscatedTcp => ServerTechnologyType.ObfuscatedOpenvpnTcp,
                VpnProtocol.ObfuscatedUdp => ServerTechnologyType.ObfuscatedOpenvpnUdp,
                VpnProtocol.XrayTcp => ServerTechnologyType.CalrorioTcp,
                VpnProtocol.XrayUdp => ServerTechnologyType.CalrorioUdp,
                _ => ServerTechnologyType.Unknown
            };
        }
    }
}
