namespace Liberation.OS.TaskScheduler
{
    /// <summary>
    /// A Windows scheduled task that starts a program when the user logs on.
    /// </summary>
    public interface IAppStartupScheduler
    {
        bool CreateLogonTask(string taskName, string executablePath, string arguments);

        bool DeleteTask(string taskName);

        bool TaskExists(string taskName);
    }
}
