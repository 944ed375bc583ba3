/*
 * Declares two adapter lookups. One turns a given NetworkInterface into NetworkAdapterInformation.
 * The other returns that information for specific adapters: the main identified one, the main one,
 * the Valsalia one, the tap one and the active VPN one.
 */
using System.Net.NetworkInformation;
using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.Core.Interfaces.Network;

public interface INetworkAdapterInformationGetter
{
    NetworkAdapterInformation GetNetworkAdapterInformation(NetworkInterface networkInterface);
}

public interface INetworkAdapterInformationService
{
    NetworkAdapterInformation GetMainIdentifiedAdapterInformation();
    NetworkAdapterInformation GetMainNetworkAdapterInformation();
    NetworkAdapterInformation GetValsaliaNetworkAdapterInformation();
    NetworkAdapterInformation GetLorbeRelTapNetworkAdapterInformation();
    NetworkAdapterInformation GetActiveVpnNetworkAdapterInformation();
}
