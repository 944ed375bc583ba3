namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The app was opened from an expired sign-in link.
/// </summary>
public sealed class DeepLinkUrlExpiredIssue : TimestampedAuthEvent
{
}
