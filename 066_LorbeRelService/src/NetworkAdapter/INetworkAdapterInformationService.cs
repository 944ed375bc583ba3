using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.Service.NetworkAdapter;

/// <summary>
/// Looks up details of the main physical, Valsalia, LorbeRel TAP and current VPN network adapters.
/// </summary>
public interface INetworkAdapterInformationService
{
    NetworkAdapterInformation GetMainNetworkAdapterInformation();
    NetworkAdapterInformation GetValsaliaNetworkAdapterInformation();
    NetworkAdapterInformation GetLorbeRelTapNetworkAdapterInformation();
    NetworkAdapterInformation GetVpnNetworkAdapterInformation();
}
