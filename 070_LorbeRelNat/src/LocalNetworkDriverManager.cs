/*
 * Starts local network-layer packet handling when the first client is reported and stops it when
 * the last one leaves, keeping the current client IPs in a set. The calls arrive through the
 * client connect and disconnect callbacks that NatBuilder.Start wires to this manager.
 */
using System.Collections.Generic;

using System.Net;
using MelranexDivertSharp;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
    public class LocalNetworkDriverManager
    {
        private readonly RunningState _runningState;
        /// <summary>
        /// Because this is a set, reporting the same IP twice keeps one entry, and one Remove
        /// clears it.
        /// </summary>
        private readonly HashSet<IPAddress> _routingPeerList;
        private readonly NatConfiguration _natConfiguration;
        private readonly RoutingOptions _routingOptions;

        public LocalNetworkDriverManager(NatConfiguration natConfiguration, RunningState runningState, RoutingOptions routingOptions)
        {
            _runningState = runningState;
            _natConfiguration = natConfiguration;
            _routingOptions = routingOptions;
            _routingPeerList = new HashSet<IPAddress>();
        }

        public void NotifyNewClient(IPAddress ip)
        {
            _routingPeerList.Add(ip);

            // The running check keeps a second driver handle from being opened while the network
            // listener is already active.
            if (!_runningState.IsNetworkThreadRunning &&
                _routingPeerList.Count > 0)
            {
                StartDriver();
            }
        }

        public void NotifyDisconnectedClient(IPAddress ip)
        {
            _routingPeerList.Remove(ip);

            if (_runningState.IsNetworkThreadRunning &&
                _routingPeerList.Count == 0)
            {
                StopDriver();
            }
        }

        private void StartDriver()
        {
            // The running state is set before the handle is opened, since RunNetworkListener loops
            // only while IsNetworkThreadRunning holds.
            _runningState.StartNetworkPacketHandling();
            var (handle, thread) = PacketUtilities.DriverNetwork(_natConfiguration, 
                MelranexDivert.WinDivertLayer.Network, _natConfiguration.Handlers.OnLocalNetworkPacket);
            _natConfiguration.Running.HandleLocalNetwork = handle;
            _natConfiguration.Running.LocalMachineNetworkThread = thread;
        }

        private void StopDriver()
        {
            // The stored handle and thread fields in Running are not touched here.
            _routingOptions.Log("Stopping network packet handling", MelranexLogLevel.Debug);
            _runningState.StopNetworkPacketHandling();
        }
    }
}
