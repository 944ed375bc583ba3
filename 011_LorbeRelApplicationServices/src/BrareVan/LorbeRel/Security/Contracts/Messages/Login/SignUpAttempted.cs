namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The user started signing up.
/// </summary>
public sealed class SignUpAttempted : TimestampedAuthEvent
{
}
