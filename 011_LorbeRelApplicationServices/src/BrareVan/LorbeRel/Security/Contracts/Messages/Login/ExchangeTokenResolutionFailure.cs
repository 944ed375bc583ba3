namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The exchange token could not be resolved to a session.
/// </summary>
public sealed class ExchangeTokenResolutionFailure : TimestampedAuthEvent
{
}
