/*
 * Lists VPN states, with Disconnected as 0 and so the default.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public enum VpnStateProxy
    {
        Disconnected,
        Connected,
        Connecting,
        Disconnecting
    }
}
