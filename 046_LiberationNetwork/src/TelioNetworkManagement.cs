/*
 * Finds a network adapter by exact name and returns its first manually configured unicast address,
 * or null when no adapter has that name or none of its addresses is manual.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Liberation.Network
{
    public class TelioNetworkManagement
    {
        public NetworkInterface GetTelioNetworkInterface(string interfaceName)
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(it => it.Name == interfaceName);
        }

        public IPAddress GetInterfaceIp(string interfaceName)
        {
            return GetTelioNetworkInterface(interfaceName)?.GetIPProperties().UnicastAddresses
                .FirstOrDefault(x => x.PrefixOrigin == PrefixOrigin.Manual)?.Address;
        }
    }
}
