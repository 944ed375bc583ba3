/*
 * Pairs each Meshnet event with a method whose (object sender, args) signature matches that
 * event's handler type, so the methods can also be subscribed to other events. Peer and
 * current-user updates carry plain EventArgs. Routing peers are added as MeshnetDevice but removed
 * by IPAddress, and device status changes and Meshnet turn-off each have their own pair.
 */
using System;
using System.Net;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet.Service
{
    public interface IMeshnetServiceEvents
    {
        event EventHandler MeshPeersUpdated;
        void UpdatePeers(object sender, EventArgs eventArgs);
        
        event EventHandler CurrentMeshUserUpdated;
        void UpdateCurrentMeshUser(object sender, EventArgs eventArgs);
        
        event EventHandler<MeshnetDevice> RoutingPeerAdded;
        void AddRoutingPeer(object sender, MeshnetDevice device);
        
        event EventHandler<IPAddress> RoutingPeerRemoved;
        void RemoveRoutingPeer(object sender, IPAddress ipAddress);
        
        event EventHandler<MeshnetDevice> DeviceStatusChanged;
        void ChangeDeviceStatus(object sender, MeshnetDevice device);

        event EventHandler MeshnetTurnedOff;
        void TurnOffMeshnet(object sender, EventArgs eventArgs);
    }
}
