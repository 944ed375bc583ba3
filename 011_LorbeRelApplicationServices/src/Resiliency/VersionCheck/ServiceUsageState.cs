/*
 * None is declared last, so it is 4, and default(ServiceUsageState) is VpnBusy.
 */
namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public enum ServiceUsageState
{
    VpnBusy,
    MeshnetEnabled,
    SplitTunnelingEnabled,
    KillSwitchEnabled,
    None
}
