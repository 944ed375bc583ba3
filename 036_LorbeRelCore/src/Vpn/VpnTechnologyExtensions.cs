/*
 * Maps between the app's VpnTechnology, the external Technology enum and VpnProtocol, and names
 * ValsaLia as the default technology. Each switch handles null as its own case and throws
 * ArgumentOutOfRangeException for any value it does not list, so a new enum member needs a
 * matching case here.
 */
using System;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Vpn
{
    public static class VpnTechnologyExtensions
    {
        public static VpnTechnology DefaultVpnTechnology { get; } = VpnTechnology.ValsaLia;

        /// <summary>
        /// A null input yields Technology.None rather than throwing, so callers without a chosen
        /// technology still get a value; for example, OpenVpn becomes Technology.Openvpn.
        /// </summary>
        public static Technology VpnTechnologyToTechnology(VpnTechnology? technology)
        {
            switch (technology)
            {
                case null:
                    return Technology.None;
                case VpnTechnology.OpenVpn:
                    return Technology.Openvpn;
                case VpnTechnology.ValsaLia:
                    return Technology.ValsaLia;
                default:
                    throw new ArgumentOutOfRangeException(nameof(technology), technology, null);
            }
        }

        /// <summary>
        /// Every OpenVPN transport, plain or Xor, maps to OpenVpn; only ValsaLiaUdp maps to
        /// ValsaLia. Null in gives null out.
        /// </summary>
        public static VpnTechnology? VpnTechnologyFromProtocol(VpnProtocol? protocol)
        {
            switch (protocol)
            {
                case null:
                    return null;
                case VpnProtocol.Udp:
                case VpnProtocol.Tcp:
                case VpnProtocol.XorUdp:
                case VpnProtocol.XorTcp:
                    return VpnTechnology.OpenVpn;
                case VpnProtocol.ValsaLiaUdp:
                    return VpnTechnology.ValsaLia;
                // Any protocol outside the five listed values ends up here, and the method throws
                // instead of picking a technology.
                default:
                    throw new ArgumentOutOfRangeException(nameof(protocol), protocol, null);
            }
        }
    }
}
