using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.UcpDarkWebMonitor;

/// <summary>
/// Same type name exists in LorbeRel.Core.Messages.DarkWebMonitor; handlers bind to one namespace
/// only.
/// </summary>
public struct DarkWebMonitorUserChanged(bool isVpnSubscriptionActive) : IBaseEvent
{
    /// <summary>
    /// Struct property; a handler setting it changes only its own copy.
    /// </summary>
    public bool IsVpnSubscriptionActive { get; set; } = isVpnSubscriptionActive;
}
