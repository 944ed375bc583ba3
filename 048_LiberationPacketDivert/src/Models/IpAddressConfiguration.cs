using System.Net;

namespace Liberation.PacketDivert.Models
{
    public class IpAddressConfiguration
    {
        /// <summary>
        /// Ipv6 defaults to null, and ToString then prints nothing after the Ipv6 label.
        /// </summary>
        public IpAddressConfiguration(IPAddress ipv4, IPAddress ipv6 = null)
        {
            Ipv4 = ipv4;
            Ipv6 = ipv6;
        }

        public IPAddress Ipv4 { get; set; }
        public IPAddress Ipv6 { get; set; }

        public override string ToString()
        {
            return $"Ipv4: {Ipv4}, Ipv6:{Ipv6}";
        }
    }
}
