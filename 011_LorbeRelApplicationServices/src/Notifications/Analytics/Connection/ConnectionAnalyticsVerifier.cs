/*
 * Checks that each connection attempt reports its analytics steps in the expected order, and sends
 * a developer analytics event plus an error log when it does not. A connection is expected to go
 * from attempt triggered to attempt handled, then to exactly one result: success, user failure or
 * runtime failure. The current step for each connection id lives in a concurrent dictionary.
 * Triggering an attempt also starts a one-shot timer that reports the attempt as abandoned if no
 * result came in time. Once a connection is reported its step becomes Reported, and later steps
 * for it are not reported again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public partial class ConnectionAnalyticsVerifier : IConnectionAnalyticsVerifier
{
    private readonly ILogger<ConnectionAnalyticsVerifier> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly TimeProvider _timeProvider;

    /// <summary>
    /// Shared by caller threads and timer callbacks. Finished entries are removed only when another
    /// connection is triggered, and Reported entries are kept.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ConnectionHandlingStep> _stepsByConnectionId = new();
    
    /// <summary>
    /// Longest non-interactive operations are entering credentials in a captive portal and generating a certificate
    /// based on those credentials.
    /// </summary>
    private static TimeSpan ResultTimeout => TimeSpan.FromSeconds(90);

    public ConnectionAnalyticsVerifier(
        ILogger<ConnectionAnalyticsVerifier> logger,
        IDeveloperAnalytics developerAnalytics,
        TimeProvider timeProvider)
    {
        _logger = logger;
        _developerAnalytics = developerAnalytics;
        _timeProvider = timeProvider;
    }
    
    public void RecordAttemptTriggered(Guid connectionId)
    {
        LogStep(connectionId, ConnectionHandlingStep.AttemptTriggered);
        ForgetFinishedConnections(connectionId);
        // TryAdd keeps an existing entry, so triggering an id that is already tracked does not
        // reset its step.
        _stepsByConnectionId.TryAdd(connectionId, ConnectionHandlingStep.AttemptTriggered);

        // Due after ResultTimeout with an infinite period, so the timer fires once, on a timer
        // thread.
        _timeProvider.CreateTimer(_ => ReportIfAbandoned(connectionId), null, ResultTimeout, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Remove all connections except the one currently tracked and the ones with missed results because of missed
    /// timeout check
    /// </summary>
    private void ForgetFinishedConnections(in Guid nextConnectionId)
    {
        // Iterates over a snapshot so entries can be removed during the loop.
        foreach (var keyValuePair in _stepsByConnectionId.ToArray())
        {
            // Only entries that reached a result are dropped. Reported entries, unfinished
            // attempts and the new id stay, so a pending timer still finds its attempt.
            if (keyValuePair.Key != nextConnectionId
                && keyValuePair.Value is
                    ConnectionHandlingStep.SuccessHandled
                    or ConnectionHandlingStep.UserFailureHandled
                    or ConnectionHandlingStep.RuntimeFailureHandled)
            {
                _stepsByConnectionId.TryRemove(keyValuePair);
            }
        }
    }

    public void RecordAttemptHandled(Guid connectionId)
    {
        LogStep(connectionId, ConnectionHandlingStep.AttemptHandled);
        var currentStep = _stepsByConnectionId.GetValueOrDefault(connectionId);

        // An unknown id reads as the enum's default value and is stored back unchanged by the last
        // arm; a repeated AttemptHandled also leaves the step as it is.
        _stepsByConnectionId[connectionId] = currentStep switch
        {
            ConnectionHandlingStep.AttemptTriggered => ConnectionHandlingStep.AttemptHandled,
            // May happen if the connection took too long
            ConnectionHandlingStep.Reported => ConnectionHandlingStep.Reported,
            // can't handle the attempt after its result
            ConnectionHandlingStep.SuccessHandled
                or ConnectionHandlingStep.UserFailureHandled
                or ConnectionHandlingStep.RuntimeFailureHandled =>
                Report(connectionId, new ConnectionStepsOutOfOrderException(currentStep, ConnectionHandlingStep.AttemptHandled).StampStackTrace()),
            _ => currentStep
        };
    }

    public void RecordSuccessHandled(Guid connectionId)
    {
        RecordResult(connectionId, ConnectionHandlingStep.SuccessHandled);
    }

    public void RecordUserFailureHandled(Guid connectionId)
    {
        RecordResult(connectionId, ConnectionHandlingStep.UserFailureHandled);
    }

    public void RecordRuntimeFailureHandled(Guid connectionId)
    {
        RecordResult(connectionId, ConnectionHandlingStep.RuntimeFailureHandled);
    }

    public void ReportMalformedAnalytics(Guid connectionId, Exception exception)
    {
        // Only the first problem for each connection is sent to analytics; repeats are only logged
        // as warnings.
        if (_stepsByConnectionId.GetValueOrDefault(connectionId) is ConnectionHandlingStep.Reported)
        {
            _logger.LogWarning(exception, "Connection {ConnectionId} has malformed analytics again, not reported", connectionId);
        }
        else
        {
            _stepsByConnectionId[connectionId] = Report(connectionId, exception);
        }
    }

    /// <summary>
    /// Handle the situation when neither success nor error was triggered.
    /// Since the timer is using captive portal timeout, at this point some other operation might be triggering
    /// new connection process and cause exception being thrown because of the attempt check inside
    /// </summary>
    private void ReportIfAbandoned(Guid connectionId)
    {
        try
        {
            var currentStep = _stepsByConnectionId.GetValueOrDefault(connectionId);
            // TryUpdate switches to Reported only if the step is still the one just read. If a
            // result was recorded in between, the result wins and nothing is reported.
            if (currentStep is ConnectionHandlingStep.AttemptTriggered or ConnectionHandlingStep.AttemptHandled
                && _stepsByConnectionId.TryUpdate(connectionId, ConnectionHandlingStep.Reported, currentStep))
            {
                Report(connectionId, new AbandonedConnectionAttemptException(currentStep, ResultTimeout).StampStackTrace());
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to report abandoned connection {ConnectionId}", connectionId);
        }
    }

    private void RecordResult(Guid connectionId, ConnectionHandlingStep result)
    {
        LogStep(connectionId, result);
        var currentStep = _stepsByConnectionId.GetValueOrDefault(connectionId);

        // Example: AttemptTriggered, then AttemptHandled, then SuccessHandled stores
        // SuccessHandled. A later RecordUserFailureHandled hits the last arm, reports a
        // SecondConnectionResultException and stores Reported.
        _stepsByConnectionId[connectionId] = currentStep switch
        {
            // Normal situation
            ConnectionHandlingStep.AttemptHandled => result,
            // May happen if the connection took too long
            ConnectionHandlingStep.Reported => ConnectionHandlingStep.Reported,
            // Must not happen because flow data should be set - maybe an new type of connection?
            ConnectionHandlingStep.AttemptTriggered or ConnectionHandlingStep.None =>
                Report(connectionId,
                    new ConnectionStepsOutOfOrderException(currentStep, result).StampStackTrace()),
            // can't handle result more than once
            _ => Report(connectionId, new SecondConnectionResultException(currentStep, result).StampStackTrace())
        };
    }

    private ConnectionHandlingStep Report(Guid connectionId, Exception exception)
    {
        // Attaches the connection id to the exception's Data, so the id stays with the exception
        // wherever it is logged.
        exception.Data["ConnectionId"] = connectionId.ToString();
        string cause;
        var baseException = exception.InnerException;
        // Only the direct inner exception is described. For example, an inner TimeoutException
        // with message "x" appends ", caused by TimeoutException: x".
        cause = baseException is not null
            ? $", caused by {baseException.GetType().Name}: {baseException.Message}"
            : string.Empty;
        
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            $"Malformed connection analytics - {exception.GetType().Name}: {exception.Message}{cause} [connection {connectionId}]",
            LogLevel.Error);
        _logger.LogErrorReport(exception, "Connection {ConnectionId} has malformed analytics", connectionId);
        
        // Returning Reported lets callers store Report's result straight into the dictionary.
        return ConnectionHandlingStep.Reported;
    }

    /// <summary>
    /// Source-generated logging method; the attribute supplies the level and the message template.
    /// </summary>
    [LoggerMessage(LogLevel.Information, "Connection {ConnectionId} reached step {Step}")]
    partial void LogStep(Guid connectionId, ConnectionHandlingStep step);
}
