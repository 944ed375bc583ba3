/*
 * Lists protocols, where the four OpenVPN variants share one MultiDescription and ValsaLiaUdp
 * carries the same text as VpnTechnology.ValsaLia.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.VpnProxy
{
    public enum VpnProtocolProxy
    {
        [MultiDescription("OpenVPN")]
        Udp,

        [MultiDescription("OpenVPN")]
        Tcp,

        [MultiDescription("OpenVPN")]
        XorUdp,

        [MultiDescription("OpenVPN")]
        XorTcp,

        [MultiDescription("ValsaLia")]
        ValsaLiaUdp
    }
}
