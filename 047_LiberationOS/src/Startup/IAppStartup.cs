namespace Liberation.OS.Startup
{
    /// <summary>
    /// Whether the running program starts with the user's logon.
    /// </summary>
    public interface IAppStartup
    {
        bool Enable();

        bool Disable();

        bool IsEnabled();
    }
}
