using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

/// <summary>
/// The password-reset email for an expired password could not be sent; Error is the reason given.
/// </summary>
public sealed class ExpiredPasswordEmailSendFailed(string? error) : IEvent
{
    public string? Error { get; } = error;
}
