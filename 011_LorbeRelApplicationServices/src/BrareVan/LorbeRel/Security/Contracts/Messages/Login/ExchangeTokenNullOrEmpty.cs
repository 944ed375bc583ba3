namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The browser returned to the app without an exchange token.
/// </summary>
public sealed class ExchangeTokenNullOrEmpty : TimestampedAuthEvent
{
}
