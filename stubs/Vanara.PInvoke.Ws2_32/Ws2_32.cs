// Stand-in for the Vanara.PInvoke.Ws2_32 package, which NuGet does not serve here.
// Only the members the parts call, laid out as Winsock declares them.
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    public static partial class Ws2_32
    {
        /// <summary>IP protocol numbers.</summary>
        public enum IPPROTO
        {
            IPPROTO_IP = 0,
            IPPROTO_ICMP = 1,
            IPPROTO_TCP = 6,
            IPPROTO_UDP = 17,
            IPPROTO_ICMPV6 = 58,
        }

        /// <summary>Address families.</summary>
        public enum ADDRESS_FAMILY : ushort
        {
            AF_UNSPEC = 0,
            AF_INET = 2,
            AF_INET6 = 23,
        }

        /// <summary>An IPv4 address in network byte order (the Winsock in_addr).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IN_ADDR
        {
            public uint S_addr;

            /// <summary>Takes the four address bytes in network order, as IPAddress.GetAddressBytes gives them.</summary>
            public IN_ADDR(byte[] v4addr)
            {
                if (v4addr == null || v4addr.Length != 4)
                    throw new System.ArgumentException("An IPv4 address has four bytes.", nameof(v4addr));
                S_addr = (uint)(v4addr[0] | v4addr[1] << 8 | v4addr[2] << 16 | v4addr[3] << 24);
            }

            /// <summary>The four address bytes in network order.</summary>
            public byte[] S_un_b => new[] { (byte)S_addr, (byte)(S_addr >> 8), (byte)(S_addr >> 16), (byte)(S_addr >> 24) };

            public static explicit operator uint(IN_ADDR a) => a.S_addr;
            public static bool operator ==(IN_ADDR a, IN_ADDR b) => a.S_addr == b.S_addr;
            public static bool operator !=(IN_ADDR a, IN_ADDR b) => a.S_addr != b.S_addr;
            public override bool Equals(object obj) => obj is IN_ADDR a && a.S_addr == S_addr;
            public override int GetHashCode() => S_addr.GetHashCode();
        }
    }
}
