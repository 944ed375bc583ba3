/*
 * Both IsEnabled checks return true only for the listed starting, connecting, on or connected
 * values. Any other meshnet or VPN state, such as Disconnected or Disconnecting, counts as not
 * enabled.
 */
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Meshnet.Interfaces
{
    /// <summary>
    /// Whether meshnet or the tunnel is up or coming up.
    /// </summary>
    public static class MeshnetStateExtensions
    {
        public static bool IsEnabled(this MeshnetState state)
        {
            return state is MeshnetState.Starting or MeshnetState.Connected or MeshnetState.On
                or MeshnetState.VPNDisabledMeshnetEnabled or MeshnetState.VPNConnectingMeshnetEnabled
                or MeshnetState.VPNConnectedMeshnetEnabled;
        }

        public static bool IsEnabled(this VpnState state)
        {
            return state is VpnState.Connecting or VpnState.Connected or VpnState.Reconnecting;
        }
    }
}
