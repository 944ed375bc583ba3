using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: whether the sign-in screen showed the kill switch toggle.
/// </summary>
public sealed class KillSwitchInLoginScreenVisibilityResultDevEvent : IEvent
{
    public bool ShowKillSwitchDisabledForLoginControl { get; init; }
}
