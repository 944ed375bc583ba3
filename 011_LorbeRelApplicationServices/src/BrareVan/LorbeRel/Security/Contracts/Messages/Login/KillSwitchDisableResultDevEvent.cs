using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: result of disabling the kill switch from the sign-in screen; null when not attempted.
/// </summary>
public sealed class KillSwitchDisableResultDevEvent : IEvent
{
    public bool? WasDisabled { get; init; }

    public bool IsKillSwitchLite { get; init; }
}
