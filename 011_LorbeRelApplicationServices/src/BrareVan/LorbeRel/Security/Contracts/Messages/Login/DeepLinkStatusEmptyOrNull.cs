namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The sign-in deep link carried no status.
/// </summary>
public sealed class DeepLinkStatusEmptyOrNull : TimestampedAuthEvent
{
}
