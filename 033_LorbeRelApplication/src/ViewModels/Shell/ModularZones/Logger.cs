/*
 * Buffers log events in memory and replays them later. Each Log call binds the message template
 * through Serilog's static logger, stamps the event with this class's source context and queues
 * it. ModuleLogFlusher calls Flush after startup. Flush writes the buffered events to Serilog and,
 * if any of them is an error or carries an exception, reports all of them together as one
 * ModuleLoadException.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using Serilog.Events;
using Serilog.Parsing;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

public static class Logger
{
    /// <summary>
    /// This is a thread-safe queue. Nothing here dequeues from it, so a Flush writes every event
    /// queued up to that point.
    /// </summary>
    private static readonly ConcurrentQueue<LogEvent> _events = new();
    private static readonly LogEventProperty _context =
        new("SourceContext", new ScalarValue(typeof(Logger).FullName));

    public static void LogError(Exception e, string message, params object[] args)
        => LogEvent(message, LogEventLevel.Error, e, args);

    public static void LogError(Exception e, params object[] args)
        => LogEvent("Error", LogEventLevel.Error, e, args);

    public static void LogError(string message, params object[] args)
        => LogEvent(message, LogEventLevel.Error, null, args);

    /// <summary>
    /// Calls are compiled away unless DEBUG or QA is defined where they are made, and their
    /// arguments are then not evaluated.
    /// </summary>
    [Conditional("DEBUG"), Conditional("QA")]
    public static void LogDebug(string message, params object[] args)
        => LogEvent(message, LogEventLevel.Debug, null, args);

    public static void LogInfo(string message, params object[] args)
        => LogEvent(message, LogEventLevel.Information, null, args);

    public static void LogWarn(string message, params object[] args)
        => LogEvent(message, LogEventLevel.Warning, null, args);

    private static void LogEvent(
        string message, LogEventLevel level, Exception? exception, object[] args)
    {
        // If binding fails, the raw message becomes a single text token with no properties, so the
        // event is still recorded.
        if (!Serilog.Log.BindMessageTemplate(message, [.. args], out var messageTemplate, out var properties))
        {
            messageTemplate = new MessageTemplate([new TextToken(message)]);
        }

        var logEvent = new LogEvent(
            DateTimeOffset.Now,
            level,
            exception,
            messageTemplate,
            properties ?? []);
        // Added only if absent, so a SourceContext property bound from the template is kept.
        logEvent.AddPropertyIfAbsent(_context);
        _events.Enqueue(logEvent);
    }

    public static void Flush(ILogger logger)
    {
        // The snapshot means events queued while the loop runs are not written in this pass.
        var events = _events.ToArray();
        var error = false;

        foreach (var logEvent in events)
        {
            Serilog.Log.Write(logEvent);
            // An exception marks failure at any level. For example, a Warning with an exception
            // sets error.
            if (logEvent.Exception is not null || logEvent.Level >= LogEventLevel.Error)
            {
                error = true;
            }
        }

        if (!error)
        {
            return;
        }

        // The one report carries every buffered event, including non-error ones, so the failure is
        // seen in context.
        var exception = new ModuleLoadException(events);
        logger.LogErrorReport(exception, "Error loading modules");
    }
}

internal sealed class ModuleLoadException : Exception
{
    /// <summary>
    /// Renders each event's message, plus any exception text, one event per line, into the
    /// ModuleLoaderLogs Data entry. The exception's Message stays the default.
    /// </summary>
    public ModuleLoadException(LogEvent[] events)
    {
        var builder = new StringBuilder(events.Length * 64);
        using (var writer = new StringWriter(builder))
        {
            foreach (var logEvent in events)
            {
                logEvent.RenderMessage(writer);
                if (logEvent.Exception is not null)
                {
                    writer.Write(logEvent.Exception);
                }

                writer.WriteLine();
            }

            Data["ModuleLoaderLogs"] = builder.ToString();
        }
    }
}

internal class ModuleLogFlusher : IAfterStartup
{
    private readonly ILogger _logger;

    public ModuleLogFlusher(ILoggerFactory loggerFactory)
    {
        // The category is the Logger type's full name, the same value stamped as SourceContext on
        // the buffered events.
        _logger = loggerFactory.CreateLogger(typeof(Logger).FullName ?? string.Empty);
    }

    public Task OnAfterStartup()
    {
        Logger.Flush(_logger);
        return Task.CompletedTask;
    }
}
