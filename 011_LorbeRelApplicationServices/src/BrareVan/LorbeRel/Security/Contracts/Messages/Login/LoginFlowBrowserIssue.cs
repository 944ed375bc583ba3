namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// The browser could not be opened for sign-in.
/// </summary>
public sealed class LoginFlowBrowserIssue : TimestampedAuthEvent
{
}
