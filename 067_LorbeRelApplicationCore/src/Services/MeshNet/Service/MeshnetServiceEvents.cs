/*
 * Holds the Meshnet notification events with one raise method each, so services such as the device
 * wrapper notify subscribers through one shared object. Each raise method invokes its event with
 * the given sender and argument through a null-conditional call, so raising with no subscribers
 * does nothing. Routing-peer removal carries only an IP address, while additions and status
 * changes carry the whole device.
 */
using System;
using System.Net;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.Services.MeshNet.Service
{
    public class MeshnetServiceEvents : IMeshnetServiceEvents
    {
        public event EventHandler MeshPeersUpdated;
        public void UpdatePeers(object sender, EventArgs eventArgs) =>
            MeshPeersUpdated?.Invoke(sender, eventArgs);
        
        public event EventHandler CurrentMeshUserUpdated;
        public void UpdateCurrentMeshUser(object sender, EventArgs eventArgs) =>
            CurrentMeshUserUpdated?.Invoke(sender, eventArgs);

        public event EventHandler<MeshnetDevice> RoutingPeerAdded;
        public void AddRoutingPeer(object sender, MeshnetDevice device) =>
            RoutingPeerAdded?.Invoke(sender, device);

        public event EventHandler<IPAddress> RoutingPeerRemoved;
        public void RemoveRoutingPeer(object sender, IPAddress ipAddress) =>
            RoutingPeerRemoved?.Invoke(sender, ipAddress);

        public event EventHandler<MeshnetDevice> DeviceStatusChanged;
        public void ChangeDeviceStatus(object sender, MeshnetDevice device) =>
            DeviceStatusChanged?.Invoke(sender, device);

        public event EventHandler MeshnetTurnedOff;
        public void TurnOffMeshnet(object sender, EventArgs eventArgs) =>
              MeshnetTurnedOff?.Invoke(sender, eventArgs);
    }
}
