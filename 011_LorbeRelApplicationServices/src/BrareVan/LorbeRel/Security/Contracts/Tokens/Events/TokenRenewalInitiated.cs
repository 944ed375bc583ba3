using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// Renewal of the access token started.
/// </summary>
public sealed class TokenRenewalInitiated : TimestampedAuthEvent
{
}
