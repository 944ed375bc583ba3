/*
 * Forwards meshnet peer events from two sources, the service client and the gRPC events callback,
 * to the meshnet service. A peer joining the NAT is added as a routing peer, a peer leaving is
 * removed, and status changes are passed through. Both sources feed the same handlers, so an event
 * reported by both reaches the service twice.
 */
using System.Net;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.ServiceProxy.Meshnet;

namespace LorbeRel.Application.Core.Handlers.Meshnet
{
    public class MeshnetPeersHandler : IMeshnetPeersHandler
    {
        private readonly IMeshnetService _meshnetService;

        public MeshnetPeersHandler(IMeshnetServiceClient serviceClient, IMeshnetEventsCallbackGrpc eventsCallbackGrpc, IMeshnetService meshnetService)
        {
            // These subscriptions give both event sources a reference to this instance; none of
            // them is removed in this class.
            serviceClient.ClientConnected += OnPeerConnectToNat;
            serviceClient.ClientDisconnected += OnPeerDisconnectFromNat;
            serviceClient.MeshnetPeerStatusChanged += PeerStatusChanged;

            eventsCallbackGrpc.ClientConnected += OnPeerConnectToNat;
            eventsCallbackGrpc.ClientDisconnected += OnPeerDisconnectFromNat;
            eventsCallbackGrpc.MeshnetPeerStatusChanged += PeerStatusChanged;

            _meshnetService = meshnetService;
        }

        /// <summary>
        /// Reached from either event source through OnPeerConnectToNat, and it can also be called
        /// directly; the address is passed on unchanged.
        /// </summary>
        public void PeerConnectedToNat(IPAddress clientIPAddress)
        {
            _meshnetService.AddRoutingPeer(clientIPAddress);
        }

        public void PeerDisconnectedFromNat(IPAddress clientIPAddress)
        {
            _meshnetService.RemoveRoutingPeer(clientIPAddress);
        }

        private void OnPeerConnectToNat(object? sender, IPAddress clientIPAddress)
        {
            PeerConnectedToNat(clientIPAddress);
        }

        private void OnPeerDisconnectFromNat(object? sender, IPAddress clientIPAddress)
        {
            PeerDisconnectedFromNat(clientIPAddress);
        }

        /// <summary>
        /// Status changes from both sources are handed to the meshnet service as they arrive,
        /// without filtering.
        /// </summary>
        private void PeerStatusChanged(object? sender, LorbeRel.Core.Meshnet.MeshnetPeerStatusChanged peerStatus)
        {
            _meshnetService.PeerStatusChanged(peerStatus);
        }
    }
}
