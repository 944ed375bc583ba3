using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// Renewal of the access token failed.
/// </summary>
public sealed class TokenRenewalFailed : TimestampedAuthEvent
{
}
