/*
 * Converts between framework IPAddress values and the NAT's IpV4 type, singly or as arrays, and
 * tests which address range an IpV4 falls in.
 */
using System.Linq;
using System.Net;

namespace LorbeRel.Nat.Entities
{
    public static class IpV4Extensions
    {
        /// <summary>
        /// The Address property throws for IPv6 addresses, and the unchecked cast keeps only its
        /// low 32 bits.
        /// </summary>
        public static IpV4 ToIp4(this IPAddress address) => new IpV4(unchecked((uint)address.Address));

        public static IpV4[] ToIp4(this IPAddress[] addresses) => addresses.Select(ToIp4).ToArray();

        public static IPAddress ToIpAddress(this IpV4 ip) => new IPAddress(ip.Address);

        public static IPAddress[] ToIpAddresses(this IpV4[] ips) => ips.Select(ToIpAddress).ToArray();

        /// <summary>
        /// Meshnet peers use 100.64.0.0/10.
        /// </summary>
        public static bool IsMeshnetIp(this IpV4 ip)
        {
            var (a, b, _, _) = ip.Unpack();
            return a == 100 && b >= 64 && b <= 127;
        }

        /// <summary>
        /// The private ranges 10.0.0.0/8, 172.16.0.0/12 and 192.168.0.0/16.
        /// </summary>
        public static bool IsPrivateNetworkIp(this IpV4 ip)
        {
            var (a, b, _, _) = ip.Unpack();
            return a == 10 || (a == 172 && b >= 16 && b <= 31) || (a == 192 && b == 168);
        }
    }
}
