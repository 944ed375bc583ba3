/*
 * Picks the single blocker that decides the service usage state. It checks VPN busy, then meshnet,
 * then split tunnelling, then kill switch, and returns None if none is set. VpnState is carried
 * but never consulted.
 */
#nullable enable
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public sealed record ServiceUsageBlockers(
        VpnState VpnState,
        bool VpnBusy,
        bool MeshnetEnabled,
        bool SplitTunnelingEnabled,
        bool KillSwitchEnabled)
{
    /// <summary>
    /// When several flags are set, the earliest in this order wins: meshnet and kill switch
    /// together give MeshnetEnabled.
    /// </summary>
    public ServiceUsageState DecidingState
    {
        get
        {
            if (VpnBusy)
            {
                return ServiceUsageState.VpnBusy;
            }

            if (MeshnetEnabled)
            {
                return ServiceUsageState.MeshnetEnabled;
            }

            if (SplitTunnelingEnabled)
            {
                return ServiceUsageState.SplitTunnelingEnabled;
            }

            if (KillSwitchEnabled)
            {
                return ServiceUsageState.KillSwitchEnabled;
            }

            return ServiceUsageState.None;
        }
    }
}
