using System.Diagnostics;

namespace Liberation.Diagnostics.Internal.Reset
{
    /// <summary>
    /// Ends every running process of the app, waiting for each to exit.
    /// </summary>
    internal class AppShutdown
    {
        public void Shutdown(string appName) => ProcessKiller.KillAll(appName);
    }

    internal static class ProcessKiller
    {
        /// <summary>
        /// Accepts a name with or without ".exe"; a process already gone is skipped.
        /// </summary>
        public static void KillAll(string processName)
        {
            var name = processName.EndsWith(".exe", System.StringComparison.OrdinalIgnoreCase)
                ? processName.Substring(0, processName.Length - 4)
                : processName;
            foreach (var process in Process.GetProcessesByName(name))
            {
                using (process)
                {
                    try
                    {
                        process.Kill(true);
                        process.WaitForExit(10000);
                    }
                    catch (System.InvalidOperationException)
                    {
                    }
                }
            }
        }
    }
}
