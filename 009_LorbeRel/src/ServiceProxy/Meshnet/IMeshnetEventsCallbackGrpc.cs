/*
 * Callback contract that delivers meshnet events asynchronously: clients connecting and
 * disconnecting, identified by IP string; peer status changes; overall meshnet state changes; and
 * reconnect events.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Meshnet;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.ServiceProxy.Meshnet
{
    public interface IMeshnetEventsCallbackGrpc
    {
        Task OnClientConnectedGrpc(string ipClient);
        Task OnClientDisconnectedGrpc(string ipClient);
        Task PeerStatusChangedGrpc(MeshnetPeerStatusChanged peerStatus);
        Task MeshnetStatusChangedGrpc(MeshnetState state);
        Task MeshnetSensReconnectGrpc(MeshnetSensReconnectEvent sensEvent);
    }
}
