using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.PeriodicTasks;

/// <summary>
/// Represents action that is triggered on specified time-span.
/// </summary>
public interface IPeriodicTask : IDisposable
{
    /// <summary>
    /// Gets a value indicating whether is timer running or not.
    /// </summary>
    bool IsRunning { get; }

    /// <summary>
    /// Gets the first interval (time between ticks).
    /// </summary>
    TimeSpan InitialInterval { get; }

    /// <summary>
    /// Starts periodic task.
    /// </summary>
    /// <param name="action">Action to trigger.</param>
    /// <param name="startImmediately">Indicate whether action should be executed immediately or timer should wait for first interval to elapse.</param>
    void Start(Func<CancellationToken, Task> action, bool startImmediately = false);

    /// <summary>
    /// Starts periodic task.
    /// </summary>
    /// <param name="action">Function that returns awaitable task to trigger.</param>
    /// <param name="startImmediately">Indicate whether action should be executed immediately or timer should wait for first interval to elapse.</param>
    void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false);

    /// <summary>
    /// Stops periodic task.
    /// </summary>
    void Stop();

    /// <summary>
    /// Applies new interval. If timer is running it is stopped, new interval is applied and timer is started again.
    /// </summary>
    /// <param name="interval">New interval.</param>
    void SetInterval(TimeSpan interval);

    /// <summary>
    /// Stops timer and sets its interval to initial value, clears logs.
    /// </summary>
    void Reset();

    /// <summary>
    /// Starts timer and triggers first interval immediately.
    /// </summary>
    void RunNow();
}
