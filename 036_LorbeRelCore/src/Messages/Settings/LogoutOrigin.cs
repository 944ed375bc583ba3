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
        AppSettingsLogout,
        LoggedOutUser,
        StartupFlowRejected,
        TokenValidationFailed
    }
}
