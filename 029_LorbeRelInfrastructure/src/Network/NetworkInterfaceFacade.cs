using System.Linq;
using System.Net.NetworkInformation;

namespace LorbeRel.Infrastructure.Network
{
    public class NetworkInterfaceFacade : INetworkInterfaceFacade
    {
        public NetworkInterface GetNetworkInterface(int index)
        {
            // Matches on the IPv4 interface index and returns null when none matches. Adapters
            // without IPv4 support are skipped, since GetIPv4Properties can throw for them.
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Supports(NetworkInterfaceComponent.IPv4) && x.GetIPProperties().GetIPv4Properties().Index == index);
        }

        public NetworkInterface[] GetAllNetworkInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces();
        }
    }
}
