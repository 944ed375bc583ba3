using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Messages.Settings;

public record ProtocolSettingsChanged : IBaseEvent;

public record AppKillSwitchChanged : IBaseEvent;

public record InternetKillSwitchChanged : IBaseEvent;

public record PostQuantumCryptographyChanged : IBaseEvent;

public record struct UserServiceUpdateRequested : IBaseEvent;

/// <summary>
/// Origin records what began the logout.
/// </summary>
public sealed class LogoutRequested(LogoutOrigin origin) : IBaseEvent
{
    public LogoutOrigin Origin { get; } = origin;
}

// LogoutOrigin is declared once, in LogoutOrigin.cs, with the origins callers use.
