namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The sign-in page address could not be retrieved.
/// </summary>
public sealed class LoginFlowInitialUrlIssue : TimestampedAuthEvent
{
}
