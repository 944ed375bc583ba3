namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The exchange token from the browser was resolved (or not) into a session.
/// </summary>
public sealed class ExchangeTokenResolved : TimestampedAuthEvent
{
    public bool IsTokenResolveSuccess { get; init; }
}
