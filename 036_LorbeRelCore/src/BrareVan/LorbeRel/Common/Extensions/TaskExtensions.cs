using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Common.Extensions;

/// <summary>
/// Fire-and-forget helpers: the returned task completes when the given one does and never faults,
/// so a task nobody awaits cannot raise an unobserved exception.
/// </summary>
public static class TaskExtensions
{
    /// <summary>
    /// Failures are logged to <paramref name="logger"/> when one is given; cancellation is ignored.
    /// </summary>
    public static Task SafeIgnore(this Task task, ILogger? logger = null) => Observe(task, logger, true);

    public static Task SafeIgnore(this Task task, bool continueOnCapturedContext) => Observe(task, null, continueOnCapturedContext);

    /// <summary>
    /// The older callers' name for SafeIgnore.
    /// </summary>
    public static Task SafeDiscard(this Task task) => SafeIgnore(task);

    private static async Task Observe(Task task, ILogger? logger, bool continueOnCapturedContext)
    {
        try
        {
            await task.ConfigureAwait(continueOnCapturedContext);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception exception)
        {
            logger?.LogError(exception, "A task that was not awaited failed");
        }
    }
}
