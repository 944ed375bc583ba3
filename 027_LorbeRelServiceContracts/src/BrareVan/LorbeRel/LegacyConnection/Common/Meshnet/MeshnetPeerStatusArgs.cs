/*
 * Carries a meshnet peer's new VPN state and host name to event handlers; both are fixed at
 * construction.
 */
using System;
using Liberation.Vpn.VPN;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;

/// <summary>
/// A meshnet peer's connection state changed.
/// </summary>
public class MeshnetPeerStatusArgs : EventArgs
{
    public MeshnetPeerStatusArgs(VpnState peerState, string hostname)
    {
        PeerState = peerState;
        Hostname = hostname;
    }

    public VpnState PeerState { get; }

    public string Hostname { get; }
}
