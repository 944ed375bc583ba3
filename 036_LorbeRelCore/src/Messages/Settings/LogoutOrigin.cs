namespace LorbeRel.Core.Messages.Settings
{
    /// <summary>
    /// Records what caused a sign-out; Unknown is the default value.
    /// </summary>
    public enum LogoutOrigin
    {
        Unknown,
        User,
        TokenValidator,
        NotificationCenter,
        Startup,

        // Members the application's callers use
        // The settings screens send AppSettingsLogout/LoggedOutUser and the startup sends
        // TokenValidationFailed, while LogoutHandler and the logout analytics only know User and
        // TokenValidator, so these names share those values; otherwise a user's logout would show
        // the login error screen and be reported as automatic.
        AppSettingsLogout = User,
        LoggedOutUser = User,
        StartupFlowRejected = Startup + 1,
        TokenValidationFailed = TokenValidator
    }
}
