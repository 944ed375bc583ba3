namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The user started signing in.
/// </summary>
public sealed class LoginAttempted : TimestampedAuthEvent
{
}
