using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Common.Extensions;

/// <summary>
/// Runs an action so that its failure does not reach the caller; the failure is logged when a logger is given.
/// </summary>
public static class SafeExecutor
{
    public static async Task Execute(Func<Task> action, ILogger logger = null)
    {
        try
        {
            await action();
        }
        catch (Exception exception)
        {
            logger?.LogError(exception, "Safe execution failed");
        }
    }

    public static Task Execute(Action action, ILogger logger = null)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            logger?.LogError(exception, "Safe execution failed");
        }

        return Task.CompletedTask;
    }
}
