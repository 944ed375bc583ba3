/*
 * Counts connection lifecycle events in ten in-memory counters and writes one info log line with
 * every counter after each increment. The events are connect attempts, successes, user failures,
 * runtime failures and disconnect attempts, and each one has a "Handle" counter and a plain
 * counter. Counters start at zero and only increase for the life of the instance.
 */
namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class ConnectionAnalyticsLogger
{
    /// <summary>
    /// Each event has a pair of counters, and the log shows them as Handle/plain. For example, two
    /// calls to IncreaseConnectSuccessHandle and three to IncreaseConnectSuccess log
    /// "ConnectSuccess 2/3".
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
    private readonly LorbeRel.Logging.Abstractions.ILog _log = LorbeRel.Logging.LogProvider.GetCurrentClassLogger();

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

    public void IncreaseRuntimeFailureHandle()
    {
        _runtimeFailureHandle++;
        LogValues();
    }

    public void IncreaseRuntimeFailure()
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
    /// CallerMemberName fills memberName with the calling Increase method, so each line starts
    /// with, for example, "IncreaseUserFailure". The bracket compares plain attempts with the sum
    /// of plain outcomes: 5 attempts with 3 successes, 1 user failure and 1 runtime failure logs
    /// "[5 = 5]". Handle counters are left out of the bracket.
    /// </summary>
    private void LogValues([System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
    {
        _log.Info($"{memberName} [{_connectAttempt} = {_connectSuccess + _userFailure + _runtimeFailure}] ConnectAttemptTotal {_connectAttemptHandle}/{_connectAttempt} ConnectSuccess {_connectSuccessHandle}/{_connectSuccess} UserFailure {_userFailureHandle}/{_userFailure} RuntimeFailure {_runtimeFailureHandle}/{_runtimeFailure} Disconnect {_disconnectAttemptHandle}/{_disconnectAttempt}");
    }
}
