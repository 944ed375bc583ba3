namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The web account returned an authentication failure.
/// </summary>
public sealed class AccountAuthenticationFailure : TimestampedAuthEvent
{
}
