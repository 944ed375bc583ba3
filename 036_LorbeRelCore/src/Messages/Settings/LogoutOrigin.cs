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
        // Fault: the settings screens sent AppSettingsLogout/LoggedOutUser and the startup sent
        // TokenValidationFailed as values of their own, while LogoutHandler and the logout analytics
        // only know User and TokenValidator, so a user's logout showed the login error screen and
        // was reported as automatic. They now name the same values.
        AppSettingsLogout = User,
        LoggedOutUser = User,
        StartupFlowRejected = Startup + 1,
        TokenValidationFailed = TokenValidator
    }
}
