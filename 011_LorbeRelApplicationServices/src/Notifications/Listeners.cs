/*
 * Runs the step executor registered for a listener type, so that each new notification cancels the
 * one still running. Each call gets its own cancellation source, which is swapped atomically into
 * a shared field. Each call also resolves the executor from a fresh child lifetime scope that is
 * disposed when the call ends. Cancel and Dispose act on whichever source is current.
 */
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Infrastructure.Extensions;

namespace LorbeRel.Application.Services.Notifications;

internal class Listeners<TListener, TArgument>(
    ILifetimeScope lifetimeScope,
    ILogger logger) : IDisposable
    where TListener : class
{
    private static readonly string _listenerType = typeof(TListener).Name;

    // last notification cancels it's predecessor
    private CancellationTokenSource? _cts;

    public async Task Notify(TArgument argument)
    {
        var ct = SwapInNewToken();

        try
        {
            await using var scope = lifetimeScope.BeginLifetimeScope();

            await scope.Resolve<IStepExecutor<TListener, TArgument>>()
                .Execute(argument, ct)
                .ConfigureAwait(continueOnCapturedContext: false);

            logger.LogDebug("Notifying {ListenerType} finished", _listenerType);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            logger.LogDebug("Notifying {ListenerType} stopped, a newer notification took over", _listenerType);
        }
    }

    /// <summary>
    /// Cancels all pending tasks, if any.
    /// </summary>
    public void Cancel()
    {
        var cts = Volatile.Read(ref _cts);

        if (cts is null)
        {
            return;
        }

        cts.TryCancel();
    }

    private CancellationToken SwapInNewToken()
    {
        var newCts = new CancellationTokenSource();
        var newToken = newCts.Token;

        // atomically replace with a new, fresh token
        var oldCts = Interlocked.Exchange(ref _cts, newCts);

        // The predecessor is cancelled before its source is disposed; on the first call there is
        // no predecessor.
        oldCts?.TryCancel();
        oldCts?.Dispose();

        return newToken;
    }

    public void Dispose()
    {
        // Swapping in null leaves a later Cancel with nothing to cancel.
        var cts = Interlocked.Exchange(ref _cts, null);

        cts?.TryCancel();
        cts?.Dispose();
    }
}
