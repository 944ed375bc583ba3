/*
 * Adapts actions that take no token to IPeriodicTask, and adds a run-once-then-schedule helper.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.PeriodicTasks;

public static class PeriodicTaskExtensions
{
    /// <summary>
    /// The first run is awaited with no cancellation before scheduling. If it throws, the exception
    /// propagates and the task is never started.
    /// </summary>
    public static async Task ExecuteAndStart(this IPeriodicTask periodicTask, Func<CancellationToken, Task> action)
    {
        await action(CancellationToken.None);
        periodicTask.Start(action);
    }

    /// <summary>
    /// The older callers' form, with an action that takes no cancellation token.
    /// </summary>
    public static void Start(this IPeriodicTask periodicTask, Func<Task> action, bool startImmediately = false) =>
        periodicTask.Start(_ => action(), startImmediately);

    /// <summary>
    /// Goes through the token-taking ExecuteAndStart, so the same first-run rules apply.
    /// </summary>
    public static Task ExecuteAndStart(this IPeriodicTask periodicTask, Func<Task> action) =>
        periodicTask.ExecuteAndStart(_ => action());
}
