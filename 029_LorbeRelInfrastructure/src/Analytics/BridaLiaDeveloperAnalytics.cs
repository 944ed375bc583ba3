using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Interfaces;
using Microsoft.Extensions.Logging;
using AnalyticsLogLevel = FendaTo.BridaLia.Enums.LogLevel;
using BridaLiaResult = FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult;
using CoreResult = FendaTo.Core.Enums.BridaLiaAnalyticsResult;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// The app's developer events over the analytics library's developer-events tracker: a named event
/// is a log event, a dictionary's values go to the developer events' context before the event, and
/// a handled exception is the library's exception-catch event.
/// </summary>
public class BridaLiaDeveloperAnalytics : IDeveloperAnalytics
{
    private readonly IBridaLiaDeveloperEvents _events;

    public BridaLiaDeveloperAnalytics(IBridaLiaDeveloperEvents events)
    {
        _events = events;
    }

    public void SendDeveloperAnalyticsEvent(string name, LogLevel logLevel = LogLevel.Information, int? value = null, string? message = null)
    {
        // The event value has a minimum of 0; the message carries the name and, when given, the text.
        _events.Log(value is > 0 ? value.Value : 0, Map(logLevel), string.IsNullOrEmpty(message) ? name : $"{name}: {message}");
    }

    public CoreResult SendDeveloperAnalyticsEvent(Dictionary<string, object> values, string? name = null)
    {
        foreach (var (key, value) in values)
        {
            var result = _events.SetEventContextString(key, System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
            if (result != BridaLiaResult.Success)
            {
                return (CoreResult)(int)result;
            }
        }

        return (CoreResult)(int)_events.Log(0, AnalyticsLogLevel.Info, name ?? string.Join(",", values.Keys));
    }

    public void SendDebuggerExceptionHandlingEvent(string message, string name, string? debugCode = null, string? stackTrace = null, string? source = null)
    {
        // The exception code and value have a minimum of 1; a debug code that is not a number
        // travels in the developer note with the source and stack trace.
        var code = int.TryParse(debugCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) && parsed > 0 ? parsed : 1;
        var note = string.Join(" | ", new[] { source, debugCode, stackTrace }.Where(part => !string.IsNullOrEmpty(part)));
        _events.ExceptionHandlingCatchException(1, code, note, message, name);
    }

    private static AnalyticsLogLevel Map(LogLevel logLevel) => logLevel switch
    {
        LogLevel.Trace or LogLevel.Debug => AnalyticsLogLevel.Debug,
        LogLevel.Warning => AnalyticsLogLevel.Warning,
        LogLevel.Error => AnalyticsLogLevel.Error,
        LogLevel.Critical => AnalyticsLogLevel.Critical,
        _ => AnalyticsLogLevel.Info,
    };
}
