using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Liberation.OS.Devices
{
    /// <summary>
    /// Picks the physical adapters that are up and have an IPv4 default gateway; the one Windows
    /// prefers (lowest interface metric) comes first.
    /// </summary>
    public class MainAdapterInformationProvider : IMainAdapterInformationProvider
    {
        public MainAdapterInformation GetMainNetworkInterface()
        {
            var candidates = NetworkInterface.GetAllNetworkInterfaces()
                .Where(IsConnectedToGateway)
                .ToArray();
            return new MainAdapterInformation(candidates.OrderBy(GetMetric).ToArray());
        }

        public NetworkInterface GetLowestMetricNetworkInterface(NetworkInterface[] interfaces) =>
            interfaces.OrderBy(GetMetric).FirstOrDefault();

        private static bool IsConnectedToGateway(NetworkInterface networkInterface) =>
            networkInterface.OperationalStatus == OperationalStatus.Up
            && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
            && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel
            && networkInterface.GetIPProperties().GatewayAddresses
                .Any(gateway => gateway.Address.AddressFamily == AddressFamily.InterNetwork);

        /// <summary>
        /// The IPv4 interface metric as WMI reports it; an adapter whose metric can't be read sorts last.
        /// </summary>
        private static uint GetMetric(NetworkInterface networkInterface)
        {
            try
            {
                var index = networkInterface.GetIPProperties().GetIPv4Properties().Index;
                var metric = WmiQuery.GetValueFromManagement(
                    $"Win32_NetworkAdapterConfiguration WHERE InterfaceIndex = {index}", "IPConnectionMetric");
                return uint.TryParse(metric, out var value) ? value : uint.MaxValue;
            }
            catch (Exception)
            {
                return uint.MaxValue;
            }
        }
    }
}
