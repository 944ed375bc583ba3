/*
 * Configures NLog so every logger writes Info and above to a daily-named file under the common
 * application data folder through an async wrapper. Warn and above also go to a FendaToLogger
 * target built on AnalyticsLogger. EnableLogging applies this configuration and hooks AppDomain
 * unhandled exceptions so they are logged and flushed.
 */
using System;
using System.IO;
using FendaTo.ThreatProtectionApp;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace ThreatProtectionService.Infrastructure.Logging;

public static class LogConfiguration
{
    public static void EnableLogging()
    {
        // Path.Combine keeps "${shortdate}" literally, and NLog expands it per write, giving one
        // file per day.
        Configure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs/threat-protection-${shortdate}.nwl"));

        RegisterAppDomainUnhandledExceptionLogging();
    }

    public static void Configure(string logFilePath)
    {
        LoggingConfiguration config = new();
        AsyncTargetWrapper asyncFileTarget = CreateAsyncFileTarget(config, logFilePath);

        LogLevel logLevel = GetLogLevel();
        config.LoggingRules.Add(new LoggingRule("*", logLevel, asyncFileTarget));
        config.LoggingRules.Add(new LoggingRule("*", LogLevel.Warn, new FendaToLogger(new AnalyticsLogger())));
        // Assigning the configuration replaces any earlier one, so calling Configure again
        // discards the previous rules and targets.
        LogManager.Configuration = config;
    }

    public static void RegisterAppDomainUnhandledExceptionLogging()
    {
        AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;
    }

    private static AsyncTargetWrapper CreateAsyncFileTarget(LoggingConfiguration configuration, string logFilePath)
    {
        // The async wrapper queues writes off the calling thread. MaxArchiveFiles limits the
        // retained archive files to 14.
        AsyncTargetWrapper asyncFileTarget = new("fileTarget", new FileTarget
        {
            FileName = logFilePath,
            Layout = "${longdate} ${uppercase:${level}} ${message} ${exception:format=ToString}",
            MaxArchiveFiles = 14
        });
        configuration.AddTarget(asyncFileTarget);

        return asyncFileTarget;
    }

    private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        LogManager.GetCurrentClassLogger().Error((Exception)e.ExceptionObject);
        // The async target may still hold the entry when the runtime tears down, so this waits up
        // to 5 seconds for it to be written.
        LogManager.Flush(TimeSpan.FromSeconds(5));
    }

    private static LogLevel GetLogLevel()
    {
        // The level is fixed at Info, so Debug messages never reach the file.
        return LogLevel.Info;
    }
}
