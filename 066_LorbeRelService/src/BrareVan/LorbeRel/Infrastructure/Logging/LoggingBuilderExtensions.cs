/*
 * Hooks the process's logging into NLog. The caller's configure callback records console, memory
 * and file rules on a LogConfigurator, which maps Microsoft log levels to Melranex ones and adds
 * each rule to a LogConfigBuilder. Build applies the rules before the builder is switched to NLog
 * alone.
 */
using System;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using MelranexLogLevel = Melranex.Logging.Abstractions.LogLevel;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace BrareVan.LorbeRel.Infrastructure.Logging;

public static class LoggingBuilderExtensions
{
    /// <summary>
    /// Configures the process's NLog outputs (Melranex.Logging's rules, which the legacy ILog
    /// loggers also write to) and routes ILogger&lt;T&gt; to them.
    /// </summary>
    public static ILoggingBuilder AddLorbeRelLegacy(this ILoggingBuilder builder, Action<ILogConfigurator> configure)
    {
        var configurator = new LogConfigurator();
        configure(configurator);
        configurator.Build();

        // Other providers are removed and the minimum is set to Trace, so every event reaches NLog
        // and only the configured rules decide what is written.
        builder.ClearProviders();
        builder.SetMinimumLevel(LogLevel.Trace);
        builder.AddNLog();
        return builder;
    }

    private sealed class LogConfigurator : ILogConfigurator
    {
        private readonly LogConfigBuilder _builder = new();
        /// <summary>
        /// Read when ToFile runs, so SetQaMode must come before the file rules it should affect.
        /// </summary>
        private bool _isQa;

        public void SetQaMode(bool isQa) => _isQa = isQa;

        public void ToConsole(LogLevel logLevel) =>
            _builder.AddMethodCallRule("console", (logEvent, _) => Console.WriteLine(
                    $"{logEvent.TimeStamp:HH:mm:ss.fff} {logEvent.Level} {logEvent.LoggerName} {logEvent.FormattedMessage}{(logEvent.Exception == null ? string.Empty : " " + logEvent.Exception)}"),
                new LogRule { LogLevel = Map(logLevel) });

        public void ToMemory(LogLevel logLevel, string loggerNamePattern, bool isFinal = false) =>
            _builder.AddMemoryLogRule(new MemoryLogRule
            {
                LogLevel = Map(logLevel),
                LoggerNamePattern = loggerNamePattern,
                IsFinal = isFinal
            });

        public void ToFile(LogLevel logLevel, string filePath, string loggerNamePattern, bool isFinal = false) =>
            _builder.AddFileLogRule(new FileLogRule
            {
                LogLevel = Map(logLevel),
                LogPath = filePath,
                LoggerNamePattern = loggerNamePattern,
                IsFinal = isFinal,
                IsQaBuild = _isQa
            });

        public void Build() => _builder.Build();

        /// <summary>
        /// Trace maps to Verbose, and every level past Error, Critical and None included, maps to
        /// Fatal.
        /// </summary>
        private static MelranexLogLevel Map(LogLevel logLevel) => logLevel switch
        {
            LogLevel.Trace => MelranexLogLevel.Verbose,
            LogLevel.Debug => MelranexLogLevel.Debug,
            LogLevel.Information => MelranexLogLevel.Info,
            LogLevel.Warning => MelranexLogLevel.Warn,
            LogLevel.Error => MelranexLogLevel.Error,
            _ => MelranexLogLevel.Fatal
        };
    }
}
