using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Core.SplitTunneling;
using AssignedIpInformation = global::Liberation.Vpn.VPN.AssignedIpInformation;

namespace LorbeRel.Service.SplitTunneling;

/// <summary>
/// Keeps the split tunnelling settings and turns split tunnelling on and off in the driver.
/// </summary>
public interface ISplitTunnelingService
{
    void SetSplitTunnelingSettings(Contracts.Models.SplitTunnelingSettings settings, string currentRunningClientApp);

    SplitTunnelingStatus GetSplitTunnelingStatus();

    void ApplySplitTunneling(AssignedIpInformation assignedIpInformation, NetworkAdapterInformation mainNetworkAdapterInformation);

    void DisableDisconnectedSplitTunneling();
}
