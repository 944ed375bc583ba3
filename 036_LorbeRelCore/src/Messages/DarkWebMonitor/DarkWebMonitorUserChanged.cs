using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DarkWebMonitor;

/// <summary>
/// Shares its name with the type in LorbeRel.Core.Messages.UcpDarkWebMonitor; the namespaces
/// differ.
/// </summary>
public struct DarkWebMonitorUserChanged(bool isVpnSubscriptionActive) : IBaseEvent
{
    /// <summary>
    /// Struct property; setting it on a received copy does not reach the publisher.
    /// </summary>
    public bool IsVpnSubscriptionActive { get; set; } = isVpnSubscriptionActive;
}
