/*
 * Parses IPv4 or IPv6 text, given as a bare address or as address/prefix, into an address with a
 * mask or a prefix. The throwing parsers have Try wrappers that turn any exception into false with
 * zeroed outputs.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Vanara.PInvoke;

namespace Liberation.Network.Firewall.WFP
{
    public static class Utils
    {
        public static void ParseAddressOrSubnetV4(string subnet, out uint addr, out uint mask)
        {
            addr = 0;
            mask = 0;
            var parts = subnet.Split('/', '\u0001');
            if (1 <= parts.Length)
            {
                var ip = IPAddress.Parse(parts[0]);
                if (ip.AddressFamily != AddressFamily.InterNetwork)
                    throw new ArgumentOutOfRangeException(nameof(subnet));

                addr = AddressHelpers.GetIpAddrV4(ip.GetAddressBytes());
                // With no prefix the mask is all ones, matching that single host.
                mask = uint.MaxValue;
            }
            if (2 == parts.Length)
                mask = AddressHelpers.GetIpMaskV4(byte.Parse(parts[1]));
            // Only more than two parts reaches this throw, after the address is already parsed; a
            // bad prefix such as "x" or "300" throws earlier, from byte.Parse.
            if (1 > parts.Length || 2 < parts.Length)
                throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        public static bool TryParseAddressOrSubnetV4(string subnet, out uint addr, out uint mask)
        {
            try
            {
                ParseAddressOrSubnetV4(subnet, out addr, out mask);
                return true;
            }
            catch
            {
                // Any failure, including null input, lands here and resets the outputs.
                addr = 0;
                mask = 0;
                return false;
            }
        }

        public static void ParseAddressOrSubnetV6(string subnet, out byte[] addr, out byte prefix)
        {
            addr = new byte[0];
            prefix = 0;
            var parts = subnet.Split('/', '\u0001');
            if (1 <= parts.Length)
            {
                var ip = IPAddress.Parse(parts[0]);
                if (ip.AddressFamily != AddressFamily.InterNetworkV6)
                    throw new ArgumentOutOfRangeException(nameof(subnet));

                addr = ip.GetAddressBytes();
            }
            // Unlike IPv4, a bare address leaves prefix at 0, and the prefix is not checked
            // against 128.
            if (2 == parts.Length)
                prefix = byte.Parse(parts[1]);
            if (1 > parts.Length || 2 < parts.Length)
                throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        public static bool TryParseAddressOrSubnetV6(string subnet, out byte[] addr, out byte prefix)
        {
            try
            {
                ParseAddressOrSubnetV6(subnet, out addr, out prefix);
                return true;
            }
            catch
            {
                addr = new byte[0];
                prefix = 0;
                return false;
            }
        }
    }
}
