using System;
using System.Linq;
using System.Net.NetworkInformation;
using Liberation.OS.Devices.Interfaces;

namespace Liberation.OS.Devices
{
    /// <summary>
    /// Finds the client's own tunnel adapters among the machine's network interfaces: the ValsaLia
    /// adapter by its name, the TAP adapter by its driver description.
    /// </summary>
    public class VpnAdapterInformationProvider : IVpnAdapterInformationProvider
    {
        public const string ValsaLiaAdapterName = "LorbeRel ValsaLia";
        public const string LorbeRelTapAdapterDescription = "TAP-LorbeRel Windows Adapter V9";

        public static NetworkInterface? GetValsaLiaAdapterInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(adapter =>
                string.Equals(adapter.Name, ValsaLiaAdapterName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(adapter.Description, ValsaLiaAdapterName, StringComparison.OrdinalIgnoreCase));
        }

        public static NetworkInterface? GetLorbeRelTapAdapterInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(adapter =>
                adapter.Description.StartsWith(LorbeRelTapAdapterDescription, StringComparison.OrdinalIgnoreCase));
        }

        public bool TryGetValsaLiaAdapterInterface(out NetworkInterface? valsaLiaAdapterInterface)
        {
            valsaLiaAdapterInterface = GetValsaLiaAdapterInterface();
            return valsaLiaAdapterInterface != null;
        }

        public IPv4AdapterProperties? GetAdapterIPv4Properties(NetworkInterface networkInterface)
        {
            var properties = networkInterface.GetIPProperties().GetIPv4Properties();
            return properties == null
                ? null
                : new IPv4AdapterProperties(properties.Index, properties.Mtu, properties.IsDhcpEnabled);
        }
    }
}
