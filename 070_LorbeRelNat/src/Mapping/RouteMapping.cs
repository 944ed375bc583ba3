using System;
using System.Collections.Generic;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.NetworkNotifications;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat.Mapping
{
    /// <summary>
    /// The NAT tables: one translation map per protocol, the client list with each client's
    /// rights, and the gateway adapters packets are sent out of.
    /// </summary>
    public class RouteMapping
    {
        private readonly RoutingOptions _routingOptions;
        private readonly Dictionary<ProtocolKind, PerProtocolMap> _maps = new Dictionary<ProtocolKind, PerProtocolMap>();
        private readonly Dictionary<IpV4, ClientRights> _clientRights = new Dictionary<IpV4, ClientRights>();

        public RouteMapping(RoutingOptions routingOptions)
        {
            _routingOptions = routingOptions;
        }

        public IpV4[] Clients { get; set; } = Array.Empty<IpV4>();

        public PacketTargetInterface Gateway { get; } = new PacketTargetInterface();

        public PerProtocolMap GetMap(ProtocolKind protocolKind) => Gil.GetLocked(() =>
        {
            if (!_maps.TryGetValue(protocolKind, out var map))
            {
                map = new PerProtocolMap(protocolKind);
                _maps[protocolKind] = map;
            }
            return map;
        });

        /// <summary>
        /// Null for a client that was never given rights.
        /// </summary>
        public ClientRights GetClientRights(IpV4 clientIp) =>
            Gil.GetLocked(() => _clientRights.TryGetValue(clientIp, out var rights) ? rights : null);

        public void SetClientsRights(IpV4 clientIp, ClientRights clientRights) =>
            Gil.RunLocked(() => _clientRights[clientIp] = clientRights);

        public void CleanUp(ITimeProvider timeProvider)
        {
            var now = timeProvider.Now;
            Gil.RunLocked(() =>
            {
                foreach (var map in _maps.Values)
                {
                    map.CleanUp(now);
                }
            });
        }

        /// <summary>
        /// Takes the first physical adapter with a gateway as the main target and the tunnel
        /// adapter, when there is one, as the VPN target.
        /// </summary>
        public void UpdateGatewayAutomatically()
        {
            var main = GatewayAutomaticUpdate.UpdateGatewayFromInterface();
            var tunnel = GatewayAutomaticUpdate.GetValsaLiaInterface();
            Gil.RunLocked(() =>
            {
                Gateway.Ip = main?.GatewayAddress;
                Gateway.NetInterface = main?.GetNetworkInterfaceByFilter ?? 0;
                Gateway.ValsaLiaIp = tunnel?.GatewayAddress;
                Gateway.ValsaLiaDevice = tunnel?.GetNetworkInterfaceByFilter ?? 0;
            });
            _routingOptions.Log($"Gateway updated. {Gateway}", MelranexLogLevel.Information);
        }
    }
}
