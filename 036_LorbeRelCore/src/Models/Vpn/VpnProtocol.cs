/*
 * Lists VPN protocols, each with a display name and a ProtocolMeta value of udp or tcp. The Xor
 * variants reuse the plain UDP/TCP labels, so a label does not map back to a single member. None
 * has neither attribute.
 */
using System.ComponentModel;

namespace LorbeRel.Core.Models.Vpn;

public enum VpnProtocol
{
    None = 0,

    [Description("UDP")]
    [ProtocolMeta("udp")]
    Udp = 3,

    [Description("TCP")]
    [ProtocolMeta("tcp")]
    Tcp = 5,

    [Description("UDP")]
    [ProtocolMeta("udp")]
    XorUdp = 15,

    [Description("TCP")]
    [ProtocolMeta("tcp")]
    XorTcp = 17,

    [Description("ValsaLiaUdp")]
    [ProtocolMeta("udp")]
    ValsaLiaUdp = 35,

    [Description("CalroRioTcp")]
    [ProtocolMeta("tcp")]
    CalroRioTcp = 51,
}
