/*
 * Contract for finding the network interface whose unicast address matches a VPN protocol and
 * reading its IPv4 adapter properties; either call may return null.
 */
using Liberation.OS.Devices;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using System.Net.NetworkInformation;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Network;

public interface INetworkInterfaceUtils
{
    NetworkInterface? GetNetworkInterfaceMatchingProtocolsUniCastAddress(VpnProtocol protocol);

    IPv4AdapterProperties? GetNetworkInterfaceProperties(VpnProtocol forProtocol);
}
