/*
 * Lists the current connection protocol choices; Udp is zero, the default value.
 */
namespace moose.bridalia;

public enum BridaliaVpnConnectionProtocolCurrent
{
    Udp,
    Tcp,
    XrayudpVpn,
    XraytcpVpn
}
