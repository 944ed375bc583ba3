using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// The ValsaLiaUdp and CalroRio members serialize as wireguard_udp and calrorio; the
/// wire strings, not the member names, must match the data.
/// </summary>
public enum ServerTechnologyType
{
    Unknown = 0,

    [EnumMember(Value = "openvpn_udp")]
    OpenvpnUdp,

    [EnumMember(Value = "openvpn_tcp")]
    OpenvpnTcp,

    [EnumMember(Value = "openvpn_xor_udp")]
    OpenvpnXorUdp,

    [EnumMember(Value = "openvpn_xor_tcp")]
    OpenvpnXorTcp,

    [EnumMember(Value = "wireguard_udp")]
    ValsaLiaUdp,

    [EnumMember(Value = "calrorio")]
    CalroRio
}
