using System;

namespace LorbeRel.Core.PeriodicTasks;

/// <summary>
/// The overloads that take an ITimer let callers provide their own tick source.
/// </summary>
public interface IPeriodicTaskFactory
{
    IPeriodicTask Create(TimeSpan interval);

    /// <summary>
    /// Creates of a <see cref="IPeriodicTask"/> instance according to policy specifications.
    /// </summary>
    /// <param name="policy">Specifies policy that periodic task will subscribe to.</param>
    /// <returns>New periodic task which tries to execute only in scenarios specified by <see cref="PeriodicTaskPolicy"/>.</returns>
    IPeriodicTask Create(PeriodicTaskPolicy policy);

    /// <summary>
    /// The timer passed in drives the ticks.
    /// </summary>
    IPeriodicTask Create(TimeSpan interval, ITimer timer);

    /// <summary>
    /// Creates a task that fires only once, after the interval.
    /// </summary>
    IPeriodicTask CreateOneTime(TimeSpan interval);

    IPeriodicTask CreateOneTime(TimeSpan interval, ITimer timer);

    IPeriodicTaskWithPause CreateWithPause(TimeSpan interval);

    IPeriodicTaskWithPause CreateWithPause(TimeSpan interval, ITimer timer);

    /// <summary>
    /// Wraps an existing task and keys its run times by jobId, so a stable jobId is needed for
    /// times to match across sessions.
    /// </summary>
    IPeriodicTask CreatePersistedPeriodicTask(Guid jobId, IPeriodicTask periodicTask, TimeSpan interval);
}
