/*
 * Reports version-mismatch outcomes between the app and the service to developer analytics, with
 * each public method mapping to a fixed message and a log level. Every send passes through Log.
 * Log limits messages listed in a per-instance dictionary to a single send, while other messages
 * go out on every call.
 */
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using System.Collections.Generic;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public class VersionMismatchLogger : IVersionMismatchLogger
{
    private readonly IDeveloperAnalytics _developerAnalytics;

    private const string AppVersionNewer = "App version newer";
    private const string ServiceVersionNewer = "Service version newer";
    private const string ServiceVersionNull = "Service version was null";
    private const string ServiceVersionUnavailable = "Could not get service version";

    /// <summary>
    /// Only keys present here are limited, and a key's value flips from false to true after its
    /// first send. With the current set, only the app-newer message is limited; for example,
    /// calling LogAppNewer twice sends one event.
    /// </summary>
    private readonly IDictionary<string, bool> _limitedMessages;

    public VersionMismatchLogger(IDeveloperAnalytics developerAnalytics)
    {
        _developerAnalytics = developerAnalytics;
        _limitedMessages = new Dictionary<string, bool>
        {
            { AppVersionNewer, false },
        };
    }

    public void LogAppNewer()
    {
        LogInfo(AppVersionNewer);
    }

    public void LogServiceNewer()
    {
        LogInfo(ServiceVersionNewer);
    }

    public void LogServiceVersionNull()
    {
        LogInfo(ServiceVersionNull);
    }

    public void LogServiceVersionUnavailable()
    {
        LogError(ServiceVersionUnavailable);
    }

    private void LogInfo(string message)
    {
        Log((msg, arbitraryIntegerValue) => _developerAnalytics.SendDeveloperAnalyticsEvent(msg, LogLevel.Information, arbitraryIntegerValue), message);
    }

    private void LogError(string message)
    {
        Log((msg, arbitraryIntegerValue) => _developerAnalytics.SendDeveloperAnalyticsEvent(msg, LogLevel.Error, arbitraryIntegerValue), message);
    }

    private void Log(System.Action<string, int> logAction, string message)
    {
        if (_limitedMessages.TryGetValue(message, out var alreadyLogged))
        {
            if (alreadyLogged)
            {
                return;
            }

            // The flag is set only after the send returns, so if the send throws, the message
            // stays marked unsent and the next call tries again.
            logAction(message, -1);
            _limitedMessages[message] = true;
        }
        else
        {
            logAction(message, -1);
        }
    }
}
