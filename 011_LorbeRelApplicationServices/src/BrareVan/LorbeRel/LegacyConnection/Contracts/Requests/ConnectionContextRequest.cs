using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

/// <summary>
/// Asks the service for the <see cref="Responses.ConnectionContextResponse"/> of the current attempt.
/// </summary>
public sealed class ConnectionContextRequest
{
    public Guid ConnectionId { get; init; }
}
