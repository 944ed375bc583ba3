using System;
using System.IO;
using Liberation.OS.TaskScheduler;

namespace Liberation.OS.Startup
{
    /// <summary>
    /// Starts the running program at logon through a scheduled task named after its executable.
    /// </summary>
    public class AppStartup : IAppStartup
    {
        private readonly IAppStartupScheduler _scheduler;

        public AppStartup(IAppStartupScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        private static string ExecutablePath => Environment.ProcessPath ?? string.Empty;

        private static string TaskName => Path.GetFileNameWithoutExtension(ExecutablePath);

        public bool Enable() => _scheduler.CreateLogonTask(TaskName, ExecutablePath, string.Empty);

        public bool Disable() => !_scheduler.TaskExists(TaskName) || _scheduler.DeleteTask(TaskName);

        public bool IsEnabled() => _scheduler.TaskExists(TaskName);
    }
}
