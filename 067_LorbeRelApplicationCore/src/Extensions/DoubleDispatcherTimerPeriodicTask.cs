/*
 * Holds a dispatcher-timer periodic task that starts on the short interval and can later be moved
 * between two fixed intervals.
 */
using System;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Extensions;

public class DoubleDispatcherTimerPeriodicTask : DispatcherTimerPeriodicTask, IDoubleIntervalPeriodicTask
{
    private readonly TimeSpan _shortInterval;
    private readonly TimeSpan _longInterval;
    public DoubleDispatcherTimerPeriodicTask(TimeSpan shortInterval, TimeSpan longInterval)
        : base(shortInterval)
    {
        _shortInterval = shortInterval;
        _longInterval = longInterval;
    }

    /// <summary>
    /// Passing true reapplies the constructor's short interval; false applies the long one.
    /// </summary>
    public void SwitchInterval(bool toShortInterval)
    {
        ResetTimerInterval(toShortInterval ? _shortInterval : _longInterval);
    }
}
