/*
 * Connection protocols with explicit values 10 to 50, each translated, followed by alias names and
 * three further protocols.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Settings;
public enum ConnectionProtocol
{
    [TranslationKey(TranslationKeys.Set_Protocol_Mode_OpenVpnUdp)]
    Openvpn_Udp_XorUdp = 10,
    [TranslationKey(TranslationKeys.Set_Protocol_Mode_OpenVpnTcp)]
    Openvpn_Tcp_XorTcp = 20,
    [TranslationKey(TranslationKeys.Prop_Connect_WhisperVpn)]
    CalroRio_Tcp = 30,
    [TranslationKey(TranslationKeys.Set_Protocol_Mode_ValsaLia)]
    Valsalia_Udp = 40,
    [TranslationKey(TranslationKeys.Prop_Connection_Auto)]
    Auto = 50,

    // Members the application's callers use
    Automatic = Auto,
    Autoselect = Auto,
    CalroRio = CalroRio_Tcp,
    Calrorio = CalroRio,
    /// <summary>
    /// DirectConnection is fixed at 54, so the implicit Manual (55) and MeshnetUdp (56) sit above
    /// Auto (50) without matching any base protocol.
    /// </summary>
    DirectConnection = 54,
    Manual,
    MeshnetUdp,
    OpenVPN_TCP = Openvpn_Tcp_XorTcp,
    OpenVPN_UDP = Openvpn_Udp_XorUdp,
    OpenVpnTcp = OpenVPN_TCP,
    OpenVpnUdp = OpenVPN_UDP,
    OvpnTcp = Openvpn_Tcp_XorTcp,
    OvpnUdp = Openvpn_Udp_XorUdp,
    Recommended = Auto,
    TCP = Openvpn_Tcp_XorTcp,
    ValsaLia = Valsalia_Udp,
    Valsalia = ValsaLia,
    /// <summary>
    /// WireGuard_TCP is 40 (Valsalia_Udp) and WireGuard_UDP is 30 (CalroRio_Tcp), so these names
    /// compare equal to those protocols.
    /// </summary>
    WireGuard_TCP = Valsalia_Udp,
    WireGuard_UDP = CalroRio_Tcp
}
