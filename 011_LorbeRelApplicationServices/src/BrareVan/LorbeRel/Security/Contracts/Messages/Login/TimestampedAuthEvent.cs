using System;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// A step of the sign-in or sign-up flow, stamped with the time it happened so analytics can
/// measure how long each step took.
/// </summary>
public abstract class TimestampedAuthEvent : IEvent
{
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;

    /// <summary>
    /// The flow (sign-in, sign-up, ...) the step belongs to.
    /// </summary>
    public LoginAction LoginAction { get; init; }
}
