/*
 * Contract with three ways to report developer events. The first takes a name with an optional
 * level, value and message. The second takes a dictionary of values and is the only one that
 * returns a result. The third takes a caught exception's details.
 */
namespace FendaTo.Core.Interfaces;

using System.Collections.Generic;
using FendaTo.Core.Enums;
using Microsoft.Extensions.Logging;

/// <summary>
/// Developer events (diagnostics, not user journeys) sent to analytics.
/// </summary>
public interface IDeveloperAnalytics
{
    void SendDeveloperAnalyticsEvent(string name, LogLevel logLevel = LogLevel.Information, int? value = null, string? message = null);

    BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(Dictionary<string, object> values, string? name = null);

    void SendDebuggerExceptionHandlingEvent(string message, string name, string? debugCode = null, string? stackTrace = null, string? source = null);
}
