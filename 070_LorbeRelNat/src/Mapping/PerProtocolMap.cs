using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat.Mapping
{
    /// <summary>
    /// Translations of one protocol. A forward entry finds the gateway port of a client
    /// connection; a back entry, keyed by gateway port and outside endpoint, finds the client a
    /// reply belongs to. Entries unused for longer than the timeout are removed by CleanUp.
    /// </summary>
    public class PerProtocolMap
    {
        private const ushort FirstDynamicPort = 1024;
        private static readonly TimeSpan MappingTimeout = TimeSpan.FromMinutes(2);

        private readonly ProtocolKind _protocolKind;
        private readonly Dictionary<IpPortPair, NatMapItem> _forward = new Dictionary<IpPortPair, NatMapItem>();
        private readonly Dictionary<NatPortKey, NatMapItem> _back = new Dictionary<NatPortKey, NatMapItem>();
        private readonly Dictionary<Port, DateTime> _portUsage = new Dictionary<Port, DateTime>();

        public PerProtocolMap(ProtocolKind protocolKind)
        {
            _protocolKind = protocolKind;
        }

        public Port? GetForwardPort(IpPortPair ipPortPair)
        {
            if (!_forward.TryGetValue(ipPortPair, out var item))
            {
                return null;
            }
            item.UsedSinceCleanup = true;
            return item.Key.GatewayPort;
        }

        /// <summary>
        /// Maps the client connection to a gateway port and returns it. With shouldStartMapping
        /// (a packet without ports) the port stays 0; otherwise the client's own port is kept when
        /// it is free towards that remote endpoint, else the next free one is taken.
        /// </summary>
        public Port? MapBackIp(IpPortPair ipPortPair, DateTime timeStamp, IpV4 gateway, bool shouldStartMapping)
        {
            var gatewayPort = shouldStartMapping ? ipPortPair.Local.Port : FindFreePort(ipPortPair);
            if (gatewayPort == null)
            {
                return null;
            }

            var key = new NatPortKey { GatewayPort = gatewayPort.Value, Out = ipPortPair.Remote };
            if (_back.TryGetValue(key, out var replaced))
            {
                _forward.Remove(new IpPortPair { Local = replaced.Client, Remote = key.Out });
            }

            var item = new NatMapItem { Client = ipPortPair.Local, Gateway = gateway, Key = key, LastUsed = timeStamp };
            _back[key] = item;
            _forward[ipPortPair] = item;
            return gatewayPort;
        }

        /// <summary>
        /// The mapping a packet from outside belongs to, or null.
        /// </summary>
        public NatMapItem FindBackIp(IpPortPair ipPortPair)
        {
            if (!_back.TryGetValue(ipPortPair.ToNatPortKey(), out var item))
            {
                return null;
            }
            item.UsedSinceCleanup = true;
            return item;
        }

        public void UpdatedPort(Port port, DateTime timeStamp)
        {
            _portUsage[port] = timeStamp;
        }

        public string LoggingTextOfPort(Port port)
        {
            var items = _back.Values.Where(item => item.Key.GatewayPort == port || item.Client.Port == port);
            return $"{_protocolKind} port {port}: [{string.Join("; ", items)}]";
        }

        internal void CleanUp(DateTime now)
        {
            foreach (var item in _back.Values.ToList())
            {
                if (item.UsedSinceCleanup)
                {
                    item.UsedSinceCleanup = false;
                    item.LastUsed = now;
                }

                var lastUsed = _portUsage.TryGetValue(item.Key.GatewayPort, out var portUsed) && portUsed > item.LastUsed
                    ? portUsed
                    : item.LastUsed;
                if (now - lastUsed > MappingTimeout)
                {
                    _back.Remove(item.Key);
                    _forward.Remove(new IpPortPair { Local = item.Client, Remote = item.Key.Out });
                }
            }

            foreach (var port in _portUsage.Where(pair => now - pair.Value > MappingTimeout).Select(pair => pair.Key).ToList())
            {
                _portUsage.Remove(port);
            }
        }

        private Port? FindFreePort(IpPortPair ipPortPair)
        {
            var candidate = ipPortPair.Local.Port.Value;
            for (var tries = 0; tries <= ushort.MaxValue - FirstDynamicPort; tries++)
            {
                var key = new NatPortKey { GatewayPort = Port.New(candidate), Out = ipPortPair.Remote };
                if (!_back.ContainsKey(key))
                {
                    return key.GatewayPort;
                }
                candidate = candidate == ushort.MaxValue ? FirstDynamicPort : (ushort)(candidate + 1);
            }
            return null;
        }
    }
}
