/*
 * Schedules delegates by the name of a background thread kind. Every public overload converts its
 * enum value to a string and funnels into the private generic Run. The name Worker goes straight
 * to Task.Run, and LongRunning gets a dedicated thread. Any other name gets its own one-slot
 * SemaphoreSlim in _queues, so work of that kind runs one item at a time. Core and Contracts enum
 * values are matched by name, so two values with the same name share a queue.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ContractsBackgroundThreadType = LorbeRel.Core.Contracts.Models.Parallel.BackgroundThreadType;
using CoreBackgroundThreadType = LorbeRel.Core.Models.Parallel.BackgroundThreadType;

namespace LorbeRel.Infrastructure.Parallel;

/// <summary>
/// Runs work in the background: worker work on the thread pool as it comes, long-running work on a
/// thread of its own, and the work of each other kind (message queue, analytics, startup) one item
/// after another, in the order it was given.
/// </summary>
public class SequentialTaskFactory : LorbeRel.Core.Interfaces.Parallel.ITaskFactory, LorbeRel.Core.Contracts.Interfaces.Parallel.ITaskFactory
{
    /// <summary>
    /// Holds one semaphore per thread-kind name. Each is created on first use and stays for the
    /// life of the instance. Its count of 1, both initial and maximum, is what makes a kind
    /// sequential.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _queues = new();

    public Task Run(Func<Task> func, CoreBackgroundThreadType thread = CoreBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), func, token);

    public Task<T> Run<T>(Func<Task<T>> func, CoreBackgroundThreadType thread = CoreBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), func, token);

    public Task Run(Action func, CoreBackgroundThreadType thread = CoreBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), () => { func(); return Task.CompletedTask; }, token);

    public Task<T> Run<T>(Func<T> func, CoreBackgroundThreadType thread = CoreBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), () => Task.FromResult(func()), token);

    public Task Run(Func<Task> func, ContractsBackgroundThreadType thread = ContractsBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), func, token);

    public Task Run(Action func, ContractsBackgroundThreadType thread = ContractsBackgroundThreadType.Worker, CancellationToken token = default) =>
        Run(thread.ToString(), () => { func(); return Task.CompletedTask; }, token);

    /// <summary>
    /// Work that returns no value is wrapped to return true, so a single generic path handles both
    /// cases. The resulting Task&lt;bool&gt; is handed back as a plain Task.
    /// </summary>
    private Task Run(string thread, Func<Task> func, CancellationToken token) =>
        Run(thread, async () => { await func().ConfigureAwait(false); return true; }, token);

    private Task<T> Run<T>(string thread, Func<Task<T>> func, CancellationToken token)
    {
        if (thread == nameof(CoreBackgroundThreadType.Worker))
        {
            return Task.Run(func, token);
        }

        if (thread == nameof(ContractsBackgroundThreadType.LongRunning))
        {
            // Unwrap is needed because StartNew with an async delegate returns Task<Task<T>>.
            // Without it, the returned task would complete at the delegate's first await instead
            // of when the work ends.
            return Task.Factory.StartNew(func, token, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
        }

        var queue = _queues.GetOrAdd(thread, _ => new SemaphoreSlim(1, 1));
        // The wait happens inside Task.Run, so the caller gets a task back at once instead of
        // blocking. If the token is cancelled before the slot is taken, the wait throws
        // OperationCanceledException and nothing is released.
        return Task.Run(async () =>
        {
            await queue.WaitAsync(token).ConfigureAwait(false);
            try
            {
                return await func().ConfigureAwait(false);
            }
            finally
            {
                // The slot is released in finally, so an item that throws still lets the next item
                // of its kind run.
                queue.Release();
            }
        }, token);
    }
}
