namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The sign-in deep link named the flow it came from.
/// </summary>
public sealed class DeepLinkLoginActionReturned : TimestampedAuthEvent
{
}
