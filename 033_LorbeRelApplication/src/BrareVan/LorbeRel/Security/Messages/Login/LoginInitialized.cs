using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// The sign-in screen is ready.
/// </summary>
public sealed class LoginInitialized : IEvent
{
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
}
