/*
 * Adds pausing to a periodic task. PauseFor stops the main timer and arms a second
 * System.Timers.Timer, whose first elapse calls Continue. Continue stops the pause timer and
 * restarts the main one. The pause timer raises Elapsed on a thread-pool thread, so the resume
 * happens there.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Parallel;

namespace LorbeRel.Core.PeriodicTasks;

public class PeriodicTaskWithPause : PeriodicTask, IPeriodicTaskWithPause
{
    private readonly System.Timers.Timer _pauseTimer;
    
    public PeriodicTaskWithPause(TimeSpan interval,
        ITaskFactory taskFactory,
        ILogger logger,
        CancellationToken stoppingToken)
        : base(interval, taskFactory, logger, stoppingToken, false)
    {
        // Created disabled so nothing fires until PauseFor sets an interval. Although AutoReset is
        // true, Continue stops it on the first elapse.
        _pauseTimer = new System.Timers.Timer()
        {
            AutoReset = true,
            Enabled = false
        };
    }

    public PeriodicTaskWithPause(TimeSpan interval,
        ITaskFactory taskFactory,
        ITimer timer,
        ILogger logger,
        CancellationToken stoppingToken)
        : base(interval, taskFactory, timer, logger, stoppingToken, oneTimeUse: false)
    {
        _pauseTimer = new System.Timers.Timer()
        {
            AutoReset = true,
            Enabled = false
        };
    }

    public void PauseFor(TimeSpan timeSpan)
    {
        // System.Timers.Timer rejects an interval of zero or less, so a zero TimeSpan throws here.
        _pauseTimer.Interval = timeSpan.TotalMilliseconds;
        // Removing the handler before adding it keeps exactly one subscription across repeated
        // PauseFor calls.
        _pauseTimer.Elapsed -= TimerOnElapsed;
        _pauseTimer.Elapsed += TimerOnElapsed;
        _pauseTimer.Start();
        Timer.Stop();
    }

    public void Continue()
    {
        // Also ends a pause early. Calling it when no pause is active just starts the main timer.
        if (_pauseTimer.Enabled)
        {
            _pauseTimer.Stop();
        }
        Timer.Start();
    }

    private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        Continue();
    }

    public new void Dispose()
    {
        _pauseTimer?.Dispose();
        base.Dispose();
    }
}
