/*
 * Builds an NLog configuration fluently: the constructor registers the custom layout renderers,
 * each Add method attaches a target through a logging rule, and Build installs the finished
 * configuration globally. Rules are evaluated in the order they were added. File output goes
 * through an asynchronous wrapper, which is why the unhandled-exception handler flushes before the
 * process ends.
 */
using System;
using Melranex.Logging.Abstractions;
using Melranex.Logging.Layout;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace Melranex.Logging
{
    public class LogConfigBuilder
    {
        private readonly LoggingConfiguration _config = new LoggingConfiguration();

        /// <summary>
        /// Registration is process-wide and must happen before Build, since both layout strings in
        /// LoggerConstants refer to these renderer names.
        /// </summary>
        public LogConfigBuilder()
        {
            LogManager.Setup().SetupExtensions(s => s
                .RegisterLayoutRenderer("traceId", typeof(TraceIdLayoutRenderer)));
            LogManager.Setup().SetupExtensions(s => s
                .RegisterLayoutRenderer("sanitized-exception", typeof(SanitizedExceptionRenderer)));
            LogManager.Setup().SetupExtensions(s => s
                .RegisterLayoutRenderer("sanitized-message", typeof(SanitizedMessageRenderer)));
        }

        public LogConfigBuilder AddFileLogRule(FileLogRule logRule)
        {
            var asyncTarget = CreateAsyncFileTarget(_config, logRule.LogPath, logRule.IsQaBuild);
            // Final stops loggers matching this pattern from reaching rules added after this one.
            _config.AddRule(new LoggingRule(logRule.LoggerNamePattern, Logger.MapLogLevel(logRule.LogLevel), asyncTarget)
            {
                Final = logRule.IsFinal
            });

            return this;
        }

        public LogConfigBuilder AddMemoryLogRule(MemoryLogRule logRule)
        {
            // GetAppLoggingCache finds this target by its name; it holds at most 100 rendered
            // lines.
            var memoryTarget = new MemoryTarget(LoggerConstants.LoggingMemoryTarget)
            {
                MaxLogsCount = LoggerConstants.LoggingMemoryCacheSize,
                Layout = LoggerConstants.LogTargetlayout
            };

            _config.AddRule(new LoggingRule(logRule.LoggerNamePattern, Logger.MapLogLevel(logRule.LogLevel), memoryTarget)
            {
                Final = logRule.IsFinal
            });

            return this;
        }

        /// <summary>
        /// Matching events are handed to the given delegate instead of being written to a file or
        /// memory.
        /// </summary>
        public LogConfigBuilder AddMethodCallRule(string logEventName, Action<LogEventInfo, object[]> logEventAction, LogRule logRule)
        {
            var methodCallTarget = new MethodCallTarget(logEventName, logEventAction);
            _config.AddRule(new LoggingRule(logRule.LoggerNamePattern, Logger.MapLogLevel(logRule.LogLevel), methodCallTarget)
            {
                Final = logRule.IsFinal
            });
            return this;
        }

        public void Build()
        {
            // Replaces the whole active configuration; rules added afterwards take effect only
            // once Build is called again.
            LogManager.Configuration = _config;
        }

        public LogConfigBuilder AddUnhandledExceptionLogging()
        {
            // Each call adds another subscription, so calling this twice logs every unhandled
            // exception twice.
            AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;

            return this;
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogProvider.GetCurrentClassLogger().Error("UnhandledException", (Exception)e.ExceptionObject);
            // Waits up to 5000 ms for the async file wrapper to drain, since the process may end
            // right after this handler returns.
            LogManager.Flush(5000);
        }

        private static AsyncTargetWrapper CreateAsyncFileTarget(LoggingConfiguration configuration, string logFilePath, bool isQa)
        {
            var targetName = "fileTarget";
            // Archives roll over above 10,485,760 bytes and are numbered in sequence, with at most
            // 14 archive files kept.
            var target = new FileTarget
            {
                FileName = logFilePath,
                ArchiveNumbering = "Sequence", // NLog 6: the mode is given by name
                ArchiveAboveSize = 10 * 1024 * 1024, // 10 MB
                Layout = isQa ? LoggerConstants.LogTargetlayoutQa : LoggerConstants.LogTargetlayout,
                MaxArchiveFiles = 14
            };
            var asyncTarget = new AsyncTargetWrapper(targetName, target);

            configuration.AddTarget(asyncTarget);

            return asyncTarget;
        }
    }
}
