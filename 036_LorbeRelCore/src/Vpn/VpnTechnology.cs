/*
 * Lists VPN technologies, whose MultiDescription texts match those on VpnProtocolProxy.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Vpn
{
    public enum VpnTechnology
    {
        [MultiDescription("OpenVPN")]
        OpenVpn,

        [MultiDescription("ValsaLia")]
        ValsaLia
    }
}
