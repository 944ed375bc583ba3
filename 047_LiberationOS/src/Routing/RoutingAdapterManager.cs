/*
 * Adds and deletes IPv4 routes through one named network adapter using the Windows IP Helper API
 * via Vanara. Each call finds the adapter in the interface table by its description text and looks
 * up its interface index. It then builds a MIB_IPFORWARDROW from the destination, next-hop address
 * and prefix length. Adding throws Win32Exception on a nonzero error code, while deleting ignores
 * the result.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Vanara.PInvoke;
using static Vanara.PInvoke.Ws2_32;
using static Vanara.PInvoke.IpHlpApi;

namespace Liberation.OS.Routing
{
    internal class RoutingAdapterManager : IRoutingAdapterManager
    {
        public string AdapterName { get; }

        public RoutingAdapterManager(string adapterName)
        {
            AdapterName = adapterName;
        }

        public void AddRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric = uint.MaxValue)
        {
            var ipForwardRow = FormNewRoutingTable(destinationIpAddress, ipv4Address, netMaskBits, forwardMetric);
            var error = CreateIpForwardEntry(ref ipForwardRow);
            if (error != 0) throw new System.ComponentModel.Win32Exception((int)error);
        }

        /// <summary>
        /// Rebuilds the row from the arguments, so callers must pass the values used in AddRoute
        /// for the same route to be named.
        /// </summary>
        public void RemoveRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric = uint.MaxValue)
        {
            var ipForwardRow = FormNewRoutingTable(destinationIpAddress, ipv4Address, netMaskBits, forwardMetric);
            DeleteIpForwardEntry(ref ipForwardRow);
        }

        private MIB_IPFORWARDROW FormNewRoutingTable(IPAddress destinationIpAddress, IPAddress ipv4Address, int bitsInBitMask, uint forwardMetric)
        {
            // The adapter is looked up again on every call, so the interface index reflects the
            // adapter table at the time of each route change.
            GetAdapterIndex(FindAdapter(AdapterName), out var defaultInterfaceIndex);
            return CreateIpForwardRow(ipv4Address, destinationIpAddress, bitsInBitMask, defaultInterfaceIndex, forwardMetric);
        }

        private static IN_ADDR ToWs2InAddr(IPAddress ipv4Address) => new IN_ADDR(ipv4Address.GetAddressBytes());

        private static MIB_IPFORWARDROW CreateIpForwardRow(
            IPAddress ipv4Address,
            IPAddress destinationIpAddress,
            int bitsMask,
            uint defaultInterfaceIndex, uint forwardMetric)
            => new MIB_IPFORWARDROW
            {
                dwForwardDest = ToWs2InAddr(destinationIpAddress),
                dwForwardMask = ToWs2InAddr(NetMask.ByBits(bitsMask)),
                dwForwardNextHop = ToWs2InAddr(ipv4Address),
                dwForwardProto = MIB_IPFORWARD_PROTO.MIB_IPPROTO_NETMGMT,
                dwForwardMetric1 = forwardMetric,
                dwForwardIfIndex = defaultInterfaceIndex
            };

        /// <summary>
        /// Matches on the interface description but returns the interface's wszName, which is what
        /// GetAdapterIndex takes; if no adapter matches, it returns an empty string.
        /// </summary>
        private static string FindAdapter(string name) =>
            GetIfTable(false)
                .table
                .Where(ifRow => GetRoutingTableDescription(ifRow.bDescr) == name)
                .Select(ifRow => ifRow.wszName)
                .FirstOrDefault()
            ?? "";

        /// <summary>
        /// bDescr is a fixed-size byte buffer padded with NULs, so trailing NULs are trimmed before
        /// the text is compared with the adapter name.
        /// </summary>
        private static string GetRoutingTableDescription(byte[] rowDescription) => Encoding.Default.GetString(rowDescription).TrimEnd('\0');
    }
}
