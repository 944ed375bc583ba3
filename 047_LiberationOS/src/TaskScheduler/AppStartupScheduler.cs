using System;
using System.Diagnostics;

namespace Liberation.OS.TaskScheduler
{
    /// <summary>
    /// Manages logon tasks through the Windows task scheduler (schtasks.exe). Off Windows every call
    /// does nothing and answers false.
    /// </summary>
    public class AppStartupScheduler : IAppStartupScheduler
    {
        public bool CreateLogonTask(string taskName, string executablePath, string arguments)
        {
            var command = $"\"{executablePath}\" {arguments}".TrimEnd();
            // Highest run level, so an app that asks for elevation starts without a prompt at logon.
            return RunSchtasks($"/Create /F /SC ONLOGON /RL HIGHEST /TN \"{taskName}\" /TR \"{command.Replace("\"", "\\\"")}\"");
        }

        public bool DeleteTask(string taskName) => RunSchtasks($"/Delete /F /TN \"{taskName}\"");

        public bool TaskExists(string taskName) => RunSchtasks($"/Query /TN \"{taskName}\"");

        private static bool RunSchtasks(string arguments)
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                using var process = Process.Start(new ProcessStartInfo("schtasks.exe", arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                if (process == null)
                {
                    return false;
                }

                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
