using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// The access token was renewed; the time stamp dates the renewal.
/// </summary>
public sealed class TokenUpdated : IEvent
{
    public DateTimeOffset Timestamp { get; init; } = DateTimeOffset.UtcNow;
}
