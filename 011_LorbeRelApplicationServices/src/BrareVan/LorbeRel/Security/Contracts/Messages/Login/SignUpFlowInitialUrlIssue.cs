namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The sign-up page address could not be retrieved.
/// </summary>
public sealed class SignUpFlowInitialUrlIssue : TimestampedAuthEvent
{
}
