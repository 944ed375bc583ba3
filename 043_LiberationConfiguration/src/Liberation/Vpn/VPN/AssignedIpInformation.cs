using System.Net;

namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// The addresses the tunnel assigned to this device; either may be null.
    /// </summary>
    public class AssignedIpInformation
    {
        public AssignedIpInformation(IPAddress ipv4Address, IPAddress ipv6Address)
        {
            Ipv4Address = ipv4Address;
            Ipv6Address = ipv6Address;
        }

        public IPAddress Ipv4Address { get; }
        public IPAddress Ipv6Address { get; }
    }
}
