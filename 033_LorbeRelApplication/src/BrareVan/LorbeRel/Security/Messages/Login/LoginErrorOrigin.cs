namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Where a sign-in error came from.
/// </summary>
public enum LoginErrorOrigin
{
    Startup,
    LaunchingApp,
    AuthenticationProcess
}
