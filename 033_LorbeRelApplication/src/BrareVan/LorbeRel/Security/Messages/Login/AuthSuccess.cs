using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Sign-in or sign-up finished successfully.
/// </summary>
public sealed class AuthSuccess : IEvent
{
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
}
