/*
 * Runs a listener's step executor in its own child lifetime scope for each notification, and
 * cancels the run already in progress when a newer notification arrives. The current
 * CancellationTokenSource is swapped atomically, so each concurrent Notify call cancels and
 * disposes only the source it replaced.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Infrastructure.Extensions;

namespace LorbeRel.Infrastructure.Notifications;

public class Listeners<TListener, TArgument>(ILifetimeScope lifetimeScope, ILogger logger) : IDisposable
    where TListener : class
{
    private static readonly string _listenerType = typeof(TListener).Name;

    private CancellationTokenSource? _cts;

    public async Task Notify(TArgument argument)
    {
        var ct = SwapInNewToken();
        try
        {
            await using var scope = lifetimeScope.BeginLifetimeScope();
            await scope.Resolve<IStepExecutor<TListener, TArgument>>().Execute(argument, ct).ConfigureAwait(false);
            logger.LogDebug("Notifying {ListenerType} finished", _listenerType);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Reached only when this call's own token was cancelled, by a newer Notify, Cancel or
            // Dispose. Any other exception propagates to the caller.
            logger.LogDebug("Notifying {ListenerType} stopped, a newer notification took over", _listenerType);
        }
    }

    /// <summary>
    /// Cancels the current run without replacing its source; the next Notify still swaps that
    /// source out and disposes it. After Dispose the field is null, so this does nothing.
    /// </summary>
    public void Cancel() => Volatile.Read(ref _cts)?.TryCancel();

    private CancellationToken SwapInNewToken()
    {
        var fresh = new CancellationTokenSource();
        var freshToken = fresh.Token;

        // The new source is published before the old one is cancelled, so a Cancel racing with
        // this call hits one of the two sources.
        var previous = Interlocked.Exchange(ref _cts, fresh);
        previous?.TryCancel();

        if (previous is null)
        {
            return freshToken;
        }

        previous.Dispose();
        return freshToken;
    }

    public void Dispose()
    {
        var previous = Interlocked.Exchange(ref _cts, null);
        previous?.TryCancel();
        previous?.Dispose();
    }
}
