namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The browser could not be opened for sign-up.
/// </summary>
public sealed class SignUpFlowBrowserIssue : TimestampedAuthEvent
{
}
