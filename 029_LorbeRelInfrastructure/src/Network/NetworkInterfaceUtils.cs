/*
 * Finds, through the facade, the network interface whose unicast addresses include the IP a VPN
 * protocol reports, then asks the VPN adapter provider for that interface's IPv4 properties.
 */
using System.Linq;
using System.Net.NetworkInformation;
using Liberation.OS.Devices;
using Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Network
{
    public class NetworkInterfaceUtils : INetworkInterfaceUtils
    {
        private readonly INetworkInterfaceFacade _networkInterfaceFacade;
        private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

        public NetworkInterfaceUtils(INetworkInterfaceFacade networkInterfaceFacade, IVpnAdapterInformationProvider vpnAdapterInformationProvider)
        {
            _networkInterfaceFacade = networkInterfaceFacade;
            _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        }

        public NetworkInterface GetNetworkInterfaceMatchingProtocolsUniCastAddress(VpnProtocol protocol)
        {
            // Returns the first interface, in the order the facade lists them, that has an address
            // equal to the protocol's interface IP, or null when none does.
            return _networkInterfaceFacade.GetAllNetworkInterfaces().FirstOrDefault(x =>
                x.GetIPProperties().UnicastAddresses.Any(ip =>
                    ip.Address.Equals(protocol.GetNetworkInterfaceIp())));
        }

        public IPv4AdapterProperties? GetNetworkInterfaceProperties(VpnProtocol forProtocol)
        {
            var networkInterface = GetNetworkInterfaceMatchingProtocolsUniCastAddress(forProtocol);
            // With no matching interface the provider is never called, and the result is null
            // rather than default properties.
            if (networkInterface == null)
            {
                return null;
            }

            return _vpnAdapterInformationProvider.GetAdapterIPv4Properties(networkInterface);
        }
    }
}
