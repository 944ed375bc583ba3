/*
 * Receives notice when a peer, identified by IP address, connects to or disconnects from NAT.
 */
using System.Net;

namespace LorbeRel.Core.Interfaces.Meshnet
{
    public interface IMeshnetPeersHandler
    {
        void PeerConnectedToNat(IPAddress clientIPAddress);
        void PeerDisconnectedFromNat(IPAddress clientIPAddress);
    }
}
