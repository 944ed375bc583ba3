/*
 * Numbered VPN protocol identifiers; members from Udp to CalroRioUdp carry a display Description
 * and a lowercase transport ProtocolMeta, and the rest are plain numbers, many aliasing an earlier
 * member's value.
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

    /// <summary>
    /// Description and ProtocolMeta repeat Udp's, so mapping either text back to a member cannot
    /// tell them apart.
    /// </summary>
    [Description("UDP")]
    [ProtocolMeta("udp")]
    [Obsolete("WVPN-26070 to be removed by locking in CalroRio as the obfuscated protocol")]
    XorUdp = 15,
    
    [Description("TCP")]
    [ProtocolMeta("tcp")]
    [Obsolete("WVPN-26070 to be removed by locking in CalroRio as the obfuscated protocol")]
    XorTcp = 17,

    [Description("ValsaLiaUdp")]
    [ProtocolMeta("udp")]
    ValsaLiaUdp = 35,

    [Description("CalroRioTcp")]
    [ProtocolMeta("tcp")]
    CalroRioTcp = 51,
    
    [Description("CalroRioUdp")]
    [ProtocolMeta("udp")]
    CalroRioUdp = 56,

    // Members the application's callers use
    CALRORIO,
    /// <summary>
    /// CALRORIO above takes 57, one past CalroRioUdp; CalroRio and Calrorio alias it, and shared
    /// values make ToString return any one of the names.
    /// </summary>
    CALRORIO_TCP = CalroRioTcp,
    CalroRio = CALRORIO,
    CalroRioV2 = 58,
    Calrorio = CALRORIO,
    Meshnet = 59,
    MeshnetUdp,
    NlValsaLia,
    NlnTcp,
    Nlnd,
    Nlx,
    OPENVPN,
    OPENVPN_DNAT,
    OPENVPN_TCP,
    OPENVPN_UDP,
    Obfuscated,
    ObfuscatedTcp,
    OpenVpnTcp = Tcp,
    OpenVpnUdp = Udp,
    /// <summary>
    /// Explicit, because after OpenVpnUdp (3) an implicit value would be 4.
    /// </summary>
    PostQuantum = 71,
    RegularVpn,
    SmartServer,
    ValsaLia = ValsaLiaUdp,
    Valsalia = ValsaLia,
    WIREGUARD_UDP = 75,
    Wireguard,
    DEDICATED_SERVER,

    // The OpenVPN template names of the service: the same protocols as Udp/Tcp/XorUdp/XorTcp
    OpenVpnXorUdp = XorUdp,
    OpenVpnXorTcp = XorTcp
}
