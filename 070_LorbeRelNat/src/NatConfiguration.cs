/*
 * Holds the state of one running NAT: route mapping, packet handlers, driver handles and threads,
 * a pool of packet buffers and a cleanup timer. Each listener thread receives a packet from a
 * driver handle, parses it under Gil.RunLocked and lets a callback decide where it goes. It then
 * recalculates checksums and reinjects the packet on a pool task, returning the buffer to the pool
 * afterwards. The cleanup timer is offered a turn after each packet and once more when a listener
 * ends, and Stop hands shutdown to RunningState.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MelranexDivertSharp;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.Mapping.Cleanup;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
    public class NatConfiguration : INatConfiguration
    {
        private readonly RoutingOptions _routingOptions;
        private readonly InternalNatEvents _internalNatEvents;
        private readonly TimedCleanup _cleanerTimer;

        internal RunningState Running { get; } = new RunningState();

        /// <summary>
        /// A buffer is taken with New for each receive and given back with Park once its packet is
        /// dropped or sent.
        /// </summary>
        private readonly PacketPool _packetPool = new PacketPool();

        public RouteMapping Routing { get; }
        public PacketHandlers Handlers { get; }

        public IPAddress[] Clients
        {
            // The public IPAddress array is converted to and from the IpV4 array held by Routing
            // on every get and set.
            get => Routing.Clients.ToIpAddresses();
            set => Routing.Clients = value.ToIp4();
        }

        public NatConfiguration(ITimeProvider timeProvider, RoutingOptions routingOptions,
            InternalNatEvents internalNatEvents)
        {
            _routingOptions = routingOptions;
            _internalNatEvents = internalNatEvents;
            Routing = new RouteMapping(routingOptions);
            Handlers = new PacketHandlers(timeProvider, routingOptions, Routing, _internalNatEvents);

            // Each run first removes stale mappings and then updates disconnected clients, using
            // the time provider the timer passes in.
            _cleanerTimer = new TimedCleanup((aTimeProvider) =>
            {
                Routing.CleanUp(aTimeProvider);
                Handlers.UpdateDisconnectedClient();
            }, timeProvider, 10);
        }

        internal Thread RunForwardNetworkListener(IntPtr deviceToRead,
            Func<MelranexDivert.WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, bool)>
                onForwardPacketTransformer)
        {
            _routingOptions.Log("Starting Forward Listener", MelranexLogLevel.Debug);

              return Gil.RunOnThread(() =>
              {
                _routingOptions.Log("Started handling forward network packets", MelranexLogLevel.Debug);
                try
                {
                    // The flag is checked only between packets, and the loop also ends when
                    // HandleNetworkPacket reports a failed receive.
                    while (Running.IsForwardThreadRunning)
                    {
                        if (!HandleNetworkPacket(deviceToRead, onForwardPacketTransformer))
                        {
                            return;
                        }
                        _cleanerTimer.Invoke();
                    }
                }
                finally
                {
                    // Runs one more cleanup pass however the loop ends, an exception included.
                    _cleanerTimer.Invoke();
                }
             });
        }

        internal Thread RunNetworkListener(IntPtr deviceToRead,
            Func<MelranexDivert.WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, bool)>
                onForwardPacketTransformer)
        {
            _routingOptions.Log("Starting Network Listener", MelranexLogLevel.Debug);

              return Gil.RunOnThread(() =>
            {
                _routingOptions.Log("Started handling network packets", MelranexLogLevel.Debug);
                try
                {
                    // Same loop as the forward listener, but governed by the network-thread flag
                    // that LocalNetworkDriverManager starts and stops.
                    while (Running.IsNetworkThreadRunning)
                    {
                        if (!HandleNetworkPacket(deviceToRead, onForwardPacketTransformer))
                        {
                            return;
                        }
                        _cleanerTimer.Invoke();
                    }
                }
                finally
                {
                    _cleanerTimer.Invoke();
                }
            } );
        }

        public unsafe bool HandleNetworkPacket(IntPtr handleReader,
            Func<MelranexDivert.WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, bool)>
                packetCallback)
        {
            var newPacket = _packetPool.New();
            MelranexDivert.WinDivertAddress address;
            // A failed receive returns false, which makes the calling listener thread exit.
            if (!MelranexDivert.WinDivert.WinDivertRecv(handleReader, newPacket,
                out address, out var readLen))
            {
                return false;
            }

            // This default applies when parsing finds no IPv4 header, e.g. an IPv6 packet, which
            // is then reinjected unchanged through the local network handle.
            var packetTransformation = (TargetInterface.NetworkToLocalMachine, false);
            var shouldLogCurrentPacket = false;

            Gil.RunLocked(() => {
                var parsedPacket = MelranexDivert.WinDivert.WinDivertHelperParsePacket(newPacket, readLen);
                if (parsedPacket.IPv4Header == null)
                {
                    return;
                }
                
                var protocolKind = PacketUtilities.ToProtocol(parsedPacket);
                var pair = PacketUtilities.GenerateNatTuple(parsedPacket);

                // The log decision always uses the Forward label, whichever listener received the
                // packet.
                shouldLogCurrentPacket = _routingOptions.DoLogPacket(TargetInterface.Forward, pair);
                if (shouldLogCurrentPacket &&  _routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    _routingOptions.Log($"Packet protocol: {protocolKind}.", MelranexLogLevel.Debug);
                }

                PerProtocolMap map = Routing.GetMap(PacketUtilities.ToProtocol(parsedPacket));
                packetTransformation = packetCallback(parsedPacket, 
                    protocolKind, map);
            });

            // pa is the interface to send to, and skipPacket asks for the rerouting below when pa
            // is Forward.
            var (pa, skipPacket) = packetTransformation;

            // None drops the packet: the buffer goes back to the pool and nothing is sent.
            if (pa == TargetInterface.None)
            {
                _packetPool.Park(newPacket);
                return true;
            }

            // Example with skipPacket true and IsVpnOn false: an outbound forwarded packet keeps
            // its address, while an inbound one is sent to interface Gateway.ValsaLiaDevice,
            // sub-interface 0, with Impostor cleared.
            if (skipPacket && pa == TargetInterface.Forward
                           && (Routing.Gateway.IsVpnOn || !address.Outbound) )
            {
                address.Impostor = false;
                address.Network = new MelranexDivert.DataNetwork
                {
                    IfIdx = Routing.Gateway.ValsaLiaDevice,
                    SubIfIdx = 0
                };
            }

            // Recalculate the checksums
            
            _ = Task.Run(() =>
            {
                // The send runs on a pool task, so the listener can go back to receiving without
                // waiting; address and readLen are captured from this call.
                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log("Start sending packet.", MelranexLogLevel.Debug);
                }

                MelranexDivert.WinDivert.WinDivertHelperCalcChecksums(newPacket, readLen, ref address, 0);
                uint writeLen = 0;
                // Forward packets go out through the forward handle and all others through the
                // local network handle.
                MelranexDivert.WinDivert.WinDivertSend(pa == TargetInterface.Forward ? Running.HandleForwardNetwork : Running.HandleLocalNetwork, 
                    newPacket, 
                    readLen, ref address, ref writeLen);
                // Parked only after the send, because the task reads the buffer until then.
                _packetPool.Park(newPacket);

                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log("Finish sending packet.", MelranexLogLevel.Debug);
                }
             });
          
            return true;
        }
        
        public void Stop()
        {
            _routingOptions.Log("Stopping NAT.", MelranexLogLevel.Information);

            Running.Stop(_routingOptions);
        }

        public void SetTargetDevice(bool isVpnOn)
        {
            // IsVpnOn feeds the reroute check in HandleNetworkPacket.
            Routing.Gateway.IsVpnOn = isVpnOn;
        }

        /// <summary>
        /// Only the ValsaLia tunnel is a device the NAT sends to itself (Gateway.ValsaLiaDevice);
        /// for the main adapter and OpenVPN the packets follow the system routes.
        /// </summary>
        public void SetTargetDevice(TargetDevice targetDevice)
        {
            // Every value other than Valsalia switches IsVpnOn off.
            SetTargetDevice(targetDevice == TargetDevice.Valsalia);
        }

        public void SetClientsRights(IPAddress clientIp, ClientRights clientRights)
        {
            // Both rights methods convert the IPAddress to IpV4 before calling Routing.
            Routing.SetClientsRights(clientIp.ToIp4(), clientRights);
        }

        public ClientRights GetClientRights(IPAddress address)
        {
            return Routing.GetClientRights(address.ToIp4());
        }
    }
}
