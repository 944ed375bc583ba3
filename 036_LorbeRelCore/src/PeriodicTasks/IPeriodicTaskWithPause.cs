using System;

namespace LorbeRel.Core.PeriodicTasks;

/// <summary>
/// Adds a timed pause; Continue resumes before the pause ends.
/// </summary>
public interface IPeriodicTaskWithPause : IPeriodicTask, IDisposable
{
    /// <summary>
    /// Pauses the periodic task for given timespan.
    /// </summary>
    /// <param name="timeSpan">Pause duration time.</param>
    void PauseFor(TimeSpan timeSpan);

    /// <summary>
    /// Continues the periodic task that was running before the pause.
    /// </summary>
    void Continue();
}
