/*
 * Makes the per-protocol decisions for the two packet layers from a PerProtocolMap and the
 * packet's address pair. ForwardPacketPerProtocolHandler returns an existing forward port, a new
 * back mapping, or a drop for senders that are not clients. LocalNetworkPacketPerProtocolHandler
 * looks up the back mapping that tells whether an arriving packet belongs to a client. Both
 * refresh the port's timestamp when they find no mapping, and log only when DoLogPacket selects
 * the pair and Debug is enabled.
 */
using System;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
    public static class NatHandlers
    {
        public static (Port? targetPort, Port? backPortResult, bool dropPacket)
            ForwardPacketPerProtocolHandler(IpPortPair ipPortPair,
                ProtocolKind protocolKind,
                PerProtocolMap protocolMap, 
                IpV4[] clients,
                DateTime timeStamp,
                IpV4 gateway,
                RoutingOptions routingOptions)
        {
            // When ShouldAcceptAllClients is set, the clients list is not consulted.
            var sourceIpCorrect = routingOptions.ShouldAcceptAllClients || clients
                .ContainsArray(ipPortPair.Local.Ip);
            
            var shouldLog = routingOptions.DoLogPacket(TargetInterface.Forward, ipPortPair);
            if (shouldLog)
            {
                if (routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Forward layer packet: {ipPortPair}", MelranexLogLevel.Debug);
                }

                var output = protocolMap.LoggingTextOfPort(ipPortPair.Local.Port);
                if (routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Before Forward handling: {output}", MelranexLogLevel.Debug);
                }
            }

            if (!sourceIpCorrect)
            {
                if (shouldLog && routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Packet {ipPortPair} SKIPPED (not a client).", MelranexLogLevel.Debug);
                }
                // The port's timestamp is refreshed before the drop is returned with both ports
                // null.
                protocolMap.UpdatedPort(ipPortPair.Local.Port, timeStamp);
                return (null, null, true);
            }
            
            var result = protocolMap.GetForwardPort(ipPortPair);
            
            if (shouldLog && routingOptions.ShouldLog(MelranexLogLevel.Debug))
            {
                routingOptions.Log($"Forward packet {ipPortPair} " +
                                   $"has given forwarding mapping: {result}->{ipPortPair.Local}", MelranexLogLevel.Debug);
            }
            
            // An existing forward mapping wins, and no back mapping is created then.
            if (result.HasValue)
            {
                return (result, null, false);
            }
            // Only a local port of 0 sets shouldStartMapping for MapBackIp; any other port passes
            // false.
            var shouldStartMapping = ipPortPair.Local.Port.Value == 0;
            // At most one of the two ports is non-null in any result, and here targetPort stays
            // null.
            var backResult =
                 protocolMap.MapBackIp(ipPortPair, timeStamp, gateway, shouldStartMapping);
            return (null, backResult, false);
        }

        public static (bool, NatMapItem) LocalNetworkPacketPerProtocolHandler(
            IpPortPair ipPortPair, ProtocolKind protocolKind,
            PerProtocolMap protocolMap, DateTime now,
            RoutingOptions routingOptions)
        {
            var shouldLog = routingOptions.DoLogPacket(TargetInterface.NetworkToLocalMachine, ipPortPair);
            if (shouldLog)
            {
                
                if (routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Network layer packet: {ipPortPair}", MelranexLogLevel.Debug);
                }

                var output = protocolMap.LoggingTextOfPort(ipPortPair.Local.Port);
                if (routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Before Forward handling: {output}", MelranexLogLevel.Debug);
                }
            }

            // Looks up by the pair; a hit gives the NatMapItem whose Client the packet belongs to.
            var item = protocolMap.FindBackIp(ipPortPair);

            if (item == null)
            {
                if (shouldLog && routingOptions.ShouldLog(MelranexLogLevel.Debug))
                {
                    routingOptions.Log($"Back mapping not found for port. Sending to local machine: {ipPortPair}",
                        MelranexLogLevel.Debug);
                }
                
                protocolMap.UpdatedPort(ipPortPair.Local.Port, now);
                // False with a null item tells the caller the packet is not for a client.
                return (false, null);
            }
            
            if (shouldLog && routingOptions.ShouldLog(MelranexLogLevel.Debug))
            {
                routingOptions.Log($"{ipPortPair} mapped to client: {item.Client}",
                    MelranexLogLevel.Debug);
            }

            return (true, item);
        }
    }
}
