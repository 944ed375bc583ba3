// Stand-in for the Vanara.PInvoke.Ws2_32 package (not served here): only the members the project uses.
namespace Vanara.PInvoke
{
    public static class Ws2_32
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
    }
}
