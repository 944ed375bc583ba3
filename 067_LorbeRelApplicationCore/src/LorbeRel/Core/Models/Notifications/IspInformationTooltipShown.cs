using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Notifications;

/// <summary>
/// The internet-provider tooltip was shown: the lookup result it showed and the VPN state at that
/// moment (the in-process counterpart of IspInformationTooltipMessagingBusEvent).
/// </summary>
public sealed class IspInformationTooltipShown(string infoResult, VpnState vpnState) : IEvent
{
    public string InfoResult { get; } = infoResult;

    public VpnState VpnState { get; } = vpnState;
}
