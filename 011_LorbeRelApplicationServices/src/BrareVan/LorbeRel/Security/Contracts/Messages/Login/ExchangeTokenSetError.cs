namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The exchange token from the browser was already in use for this account.
/// </summary>
public sealed class ExchangeTokenSetError : TimestampedAuthEvent
{
}
