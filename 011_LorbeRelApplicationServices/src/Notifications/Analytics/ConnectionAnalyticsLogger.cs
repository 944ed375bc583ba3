/*
 * Counts connection lifecycle events and logs every counter after each change. Each event type has
 * a pair of counters: a "Handle" counter and a plain one. Each public method raises one counter
 * and then logs the full set, so each log line shows the state right after one event.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class ConnectionAnalyticsLogger
{
    /// <summary>
    /// The counters belong to the instance, start at zero and are never reset, so they add up for
    /// as long as the instance lives.
    /// </summary>
    private int _connectAttemptHandle;
    private int _connectAttempt;
    private int _connectSuccessHandle;
    private int _connectSuccess;
    private int _userFailureHandle;
    private int _userFailure;
    private int _runtimeFailureHandle;
    private int _runtimeFailure;
    private int _disconnectAttemptHandle;
    private int _disconnectAttempt;
    private readonly ILogger<ConnectionAnalyticsLogger> _log;

    public ConnectionAnalyticsLogger(ILogger<ConnectionAnalyticsLogger> log)
    {
        _log = log;
    }

    public void IncreaseConnectAttemptHandle()
    {
        _connectAttemptHandle++;
        LogValues();
    }

    public void IncreaseConnectAttempt()
    {
        _connectAttempt++;
        LogValues();
    }

    public void IncreaseConnectSuccessHandle()
    {
        _connectSuccessHandle++;
        LogValues();
    }

    public void IncreaseConnectSuccess()
    {
        _connectSuccess++;
        LogValues();
    }

    public void IncreaseUserFailureHandle()
    {
        _userFailureHandle++;
        LogValues();
    }

    public void IncreaseUserFailure()
    {
        _userFailure++;
        LogValues();
    }

    public void IncrementRuntimeFailuresHandledCount()
    {
        _runtimeFailureHandle++;
        LogValues();
    }

    public void IncrementRuntimeFailureCount()
    {
        _runtimeFailure++;
        LogValues();
    }

    public void IncreaseDisconnectAttemptHandle()
    {
        _disconnectAttemptHandle++;
        LogValues();
    }

    public void IncreaseDisconnectAttempt()
    {
        _disconnectAttempt++;
        LogValues();
    }

    /// <summary>
    /// CallerMemberName fills memberName with the name of the Increase or Increment method that
    /// called this, so each line shows which counter just changed.
    /// </summary>
    private void LogValues([CallerMemberName] string memberName = "")
    {
        // The bracket checks connect attempts against the sum of their outcomes (success, user
        // failure and runtime failure). For example, 5 attempts with 3 successes, 1 user failure
        // and 1 runtime failure log "[5 = 5]", and an attempt with no recorded outcome shows as a
        // gap. Each pair is printed as Handle/plain.
        _log.LogInformation(
            "{memberName} [{connectAttempt} = {sum}] ConnectAttemptTotal {connectAttemptHandle}/{connectAttempt} ConnectSuccess {connectSuccessHandle}/{connectSuccess} UserFailure {userFailureHandle}/{userFailure} RuntimeFailure {runtimeFailureHandle}/{runtimeFailure} Disconnect {disconnectAttemptHandle}/{disconnectAttempt}",
            memberName,
            _connectAttempt,
            _connectSuccess + _userFailure + _runtimeFailure,
            _connectAttemptHandle,
            _connectAttempt,
            _connectSuccessHandle,
            _connectSuccess,
            _userFailureHandle,
            _userFailure,
            _runtimeFailureHandle,
            _runtimeFailure,
            _disconnectAttemptHandle,
            _disconnectAttempt
        );
    }
}
