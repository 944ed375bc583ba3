using System;
using System.Collections.Generic;
using System.Net;
using MelranexDivertSharp.MelranexDivert;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.Mapping.Cleanup;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
	/// <summary>
	/// This is the Network Address Translation component.
	/// The clients will route their traffic to the PC,
	/// Than this device will route the traffic to the destinations.
	/// The device will mask the communication,
	///     Hold all the connections in tables,
	///     And return the message to the "correct" client - when it return to this device.
	/// TL;DR This module enable clients - with local IPs -
	///     to use this PC network (= TraY, MachinE) to use the internet by "replacing" their IP
	///     to the IP of this machine.
	/// This class is a wrapper to the ability of this PC to route the messages of the clients to the internet,
	///     using a big static table mapping.
	///     The wrapper holds the variable states that should represent the state in memory of this task (the NAT)
	/// </summary>
	public class PacketHandlers
	{
		/// <summary>
		/// Packets from meshnet clients go out with the gateway's IP and a mapped port, and replies
		/// are rewritten back to the client. ClientUsageDateTimes drives the connect and disconnect
		/// notifications.
		/// </summary>
		private readonly ITimeProvider _timeProvider;
		private readonly RoutingOptions _routingOptions;

		// This table is a map between the local port to the port on the gateway
		// The map is used to map between the client IP:PORT that the gateway is serving to the actual
		// communication IP that the destination should have - its own IP (the gateway ip).
		private readonly RouteMapping Routing;
		private readonly InternalNatEvents _internalNatEvents;

		/// <summary>
		/// Holds the last time each client IP sent a packet that was allowed through. If a key is
		/// present, that client counts as connected.
		/// </summary>
		internal readonly Dictionary<IPAddress, DateTime> ClientUsageDateTimes = new Dictionary<IPAddress, DateTime>();

		public PacketHandlers(
			ITimeProvider timeProvider,
			RoutingOptions routingOptions,
			RouteMapping routing,
			InternalNatEvents internalNatEvents)
		{
			_timeProvider = timeProvider;
			_routingOptions = routingOptions;
			Routing = routing;
			_internalNatEvents = internalNatEvents;
		}

		/// <summary>
		/// Runs under the Gil lock, so the sweep cannot interleave with other code holding
		/// Gil.Locker.
		/// </summary>
		public void UpdateDisconnectedClient()
		{
			Gil.RunLocked(NotifyOnClientsDisconnected);
		}

		/// <summary>
		/// Handles packets arriving from the network. With a mapping, the destination is rewritten
		/// to the client's IP:port and the packet is forwarded. Without one, it goes to this
		/// machine unchanged.
		/// </summary>
		internal unsafe (TargetInterface targetInterface, bool transformed) OnLocalNetworkPacket(
			WinDivertParseResult parseResult,
			ProtocolKind protocolKind,
			PerProtocolMap protocolMap)
		{
			(bool success, NatMapItem result) = NatHandlers.LocalNetworkPacketPerProtocolHandler(
				parseResult.GenerateNatTuple(), protocolKind, protocolMap, _timeProvider.Now, _routingOptions);

			if (success == false)
			{
				// No handling, transmitting the packet to the network
				return (TargetInterface.NetworkToLocalMachine, transformed: false);
			}

			// Revert the destination to the client, and continue to the client
			NatMapItem detail = result;
			// isLocal false rewrites the destination port, not the source.
			PacketUtilities.UpdatePort(parseResult, detail.Client.Port, isLocal: false);
			parseResult.IPv4Header->DstAddr = new IPAddress(detail.Client.Ip.Address);

			return (TargetInterface.Forward, transformed: true);
		}

		/// <summary>
		/// Only meshnet sources sending to private-network IPs are restricted. Everything else is
		/// allowed. A client with no rights entry is denied.
		/// </summary>
		public static bool ShouldHaveLocalAccess(IpPortPair ipPortPair, RouteMapping routeMapping)
		{
			IpV4 sourceIp = ipPortPair.Local.Ip;
			IpV4 destinationIp = ipPortPair.Remote.Ip;

			if (sourceIp.IsMeshnetIp() == false)
			{
				// Don't care what IPs are being sent from outside of meshnet. Not our business.
				return true;
			}
			if (destinationIp.IsPrivateNetworkIp() == false)
			{
				// Meshnet clients are allowed to access public IPs freely.
				return true;
			}

			// Local meshnet clients need to be authorized for LNA in order to access private network IPs.
			return routeMapping.GetClientRights(sourceIp)?.LocalNetworkAccess ?? false;
		}

		internal unsafe (TargetInterface targetInterface, bool transformed) OnForwardPacket(
			WinDivertParseResult parseResult,
			ProtocolKind protocolKind,
			PerProtocolMap protocolMap)
		{
			WinDivertParseResult winDivertParseResult = parseResult;
			// The tuple builder and the address rewrite below dereference this header, so non-IPv4
			// packets are passed through untouched.
			if (winDivertParseResult.IPv4Header == null)
			{
				return (TargetInterface.Forward, false);
			}
			// Without a local gateway address there is nothing to use as the new source, so the
			// packet is passed through unchanged.
			if (Routing.Gateway.LocalIp == null)
			{
				return (TargetInterface.Forward, transformed: false);
			}

			var now = _timeProvider.Now;

			IpPortPair ipPortPair = parseResult.GenerateNatTuple();
			// Decided from the original tuple, before any address or port is rewritten.
			bool loggingEnabled = _routingOptions.DoLogPacket(TargetInterface.Forward, ipPortPair);

			(Port? foundPort, Port? newPort, bool drop) = NatHandlers.ForwardPacketPerProtocolHandler(
				ipPortPair,
				protocolKind,
				protocolMap,
				Routing.Clients,
				now,
				Routing.Gateway.Ip.ToIp4(),
				_routingOptions);

			// Dropped packets report transformed true alongside TargetInterface.None.
			if (drop)
			{
				return (TargetInterface.None, true);
			}

			// This check runs after the per-protocol handler and before the client is marked as
			// connected, so denied packets never count as activity.
			if (ShouldHaveLocalAccess(ipPortPair, Routing) == false)
			{
				return (TargetInterface.None, true);
			}

			// Refreshes last-seen only for packets that passed both checks above.
			NotifyOnClientConnected(
				ipPortPair.Local.Ip.ToIpAddress(),
				now,
				_routingOptions,
				_internalNatEvents,
				ClientUsageDateTimes);

			// A non-null foundPort means an existing mapping. Otherwise the handler must supply
			// newPort, because .Value throws InvalidOperationException on null.
			if (foundPort != null)
			{
				// There is a link, so we just update the traffic to the destination for that link.
				PacketUtilities.UpdatePort(parseResult, foundPort.Value, isLocal: true);

				if (loggingEnabled && _routingOptions.ShouldLog(MelranexLogLevel.Debug))
				{
					// Logs the client's original port, taken from the tuple captured before the
					// rewrite.
					_routingOptions.Log($"After Forward handling ALREADY MAPPED PORT: {protocolMap.LoggingTextOfPort(ipPortPair.Local.Port)}", MelranexLogLevel.Debug);
				}

				// The gateway's LocalIp becomes the source, so replies come back to this machine.
				winDivertParseResult.IPv4Header->SrcAddr = Routing.Gateway.LocalIp;
				return (TargetInterface.NetworkToLocalMachine, transformed: true);
			}

			Port gatewayPort = newPort.Value;

			winDivertParseResult.IPv4Header->SrcAddr = Routing.Gateway.LocalIp;
			PacketUtilities.UpdatePort(parseResult, gatewayPort, isLocal: true);

			if (loggingEnabled && _routingOptions.ShouldLog(MelranexLogLevel.Debug))
			{
				_routingOptions.Log($"After Forward handling NEWLY MAPPED PORT: {protocolMap.LoggingTextOfPort(ipPortPair.Local.Port)}", MelranexLogLevel.Debug);
			}

			return (TargetInterface.NetworkToLocalMachine, transformed: true);
		}

		/// <summary>
		/// Events fire only the first time an IP is seen. Later calls just refresh the timestamp.
		/// This does not lock by itself.
		/// </summary>
		public static void NotifyOnClientConnected(
			IPAddress ipAddress,
			DateTime moment,
			RoutingOptions routingOptions,
			InternalNatEvents internalNatEvents,
			Dictionary<IPAddress, DateTime> clientUsageDateTimes)
		{
			if (clientUsageDateTimes.ContainsKey(ipAddress) == false)
			{
				routingOptions.Log($"Client connected: {ipAddress}.", MelranexLogLevel.Debug);

				routingOptions.OnClientConnected?.Invoke(ipAddress);
				internalNatEvents.OnClientConnected?.Invoke(ipAddress);
			}

			clientUsageDateTimes[ipAddress] = moment;
		}

		/// <summary>
		/// Notify of all clients that were disconnected due to a long inactivity.
		/// </summary>
		private void NotifyOnClientsDisconnected()
		{
			DateTime now = _timeProvider.Now;

			var clientsUsageCleaner = new DictionaryCleaner<IPAddress, DateTime>(ClientUsageDateTimes);
			
			// A client is dropped once idle strictly more than 10 seconds. For example, last seen
			// at second 0 and swept at second 10.5 gives 10.5 > 10, so it is disconnected. At
			// exactly 10 it stays.
			IEnumerable<IPAddress> cleaned = clientsUsageCleaner.Cleanup(valuePair => (now - valuePair.Value).TotalSeconds > 10);
			
			// Both callbacks are raised for every IP the cleanup returned. Null delegates are
			// skipped.
			foreach (var cleanedClient in cleaned)
			{
				_routingOptions.Log($"Client disconnected: {cleanedClient}.", MelranexLogLevel.Debug);

				_routingOptions.OnClientDisconnected?.Invoke(cleanedClient);
				_internalNatEvents.OnClientDisconnected?.Invoke(cleanedClient);
			}
		}
	}
}
