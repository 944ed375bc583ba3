using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// The signed-in account's data could not be fetched.
/// </summary>
public sealed class FailedToGetCurrentUserData : IEvent
{
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
}
