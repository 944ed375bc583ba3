/*
 * Hooks logging onto the WPF application's lifecycle. Startup logs the version and OS details,
 * exit logs the exit code, and unhandled dispatcher exceptions are logged as fatal and then
 * flushed.
 */
using System;
using System.Windows;
using NLog;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Application
{
    public static class ApplicationEventsLogger
    {
        /// <summary>
        /// Lazy, so the logger is fetched only when the first logged event fires.
        /// </summary>
        private static readonly Lazy<ILog> Log = new Lazy<ILog>(() => LogProvider.GetCurrentClassLogger());

        /// <summary>
        /// Has to run before the Startup event fires, or the boot message is never written.
        /// </summary>
        public static void RegisterApplicationsEventsLogging(this App app)
        {
            app.Startup += LogStartupMessage;
            app.Exit += LogExitMessage;
            app.DispatcherUnhandledException += LogUnhandledException;
        }

        private static void LogStartupMessage(object sender, StartupEventArgs e)
        {
            Log.Value.Info("= Booting LorbeRel version: " +
                           $"{AssemblyExtensions.EntryAssemblyVersion()} os: {Environment.OSVersion.VersionString} " +
                           $"{(Environment.Is64BitOperatingSystem ? 64 : 32)} bit =");
        }

        private static void LogExitMessage(object sender, ExitEventArgs e)
        {
            Log.Value.Info($"Exiting gracefully. Exit code {e.ApplicationExitCode}");
        }

        private static void LogUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception is AggregateException exception)
            {
                Log.Value.Fatal("Aggregate exception occured: " + exception.Message);

                // Flatten unwraps nested aggregates, so each leaf exception gets its own fatal
                // entry.
                foreach (var eInnerException in exception.Flatten().InnerExceptions)
                    Log.Value.Fatal(eInnerException + " " + eInnerException.Message);
            }
            else
            {
                Log.Value.Fatal(e.Exception + " " + e.Exception.Message);
            }

            // Flushes NLog so that the fatal entries reach their targets even if the process ends
            // right after.
            LogManager.Flush();
        }
    }
}
