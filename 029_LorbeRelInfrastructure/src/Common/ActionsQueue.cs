/*
 * Runs asynchronous actions and keeps the ones that fail with a filter-matched exception so they
 * can be retried. Each Enqueue first retries the stored actions in order under an async lock, then
 * runs the new action. Exceptions that the filter rejects propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Infrastructure.Common;

public sealed class ActionsQueue
{
    private const int MaxQueueCapacity = 30;
    private readonly AsyncLock _lock;
    private readonly LinkedList<Func<Task>> _failedActions;
    private readonly Func<Exception, bool> _exceptionsFilter;

    public ActionsQueue(Func<Exception, bool> exceptionsFilter)
    {
        _lock = new AsyncLock();
        _failedActions = new LinkedList<Func<Task>>();
        _exceptionsFilter = exceptionsFilter;
    }

    public async Task Enqueue(Func<Task> action)
    {
        await ProcessAll();
        await ProcessOrQueue(action);
    }

    private async Task ProcessOrQueue(Func<Task> task)
    {
        try
        {
            await task();
        }
        catch (Exception exception) when (_exceptionsFilter(exception))
        {
            // Only the list update is locked; the new action itself runs outside the lock.
            using (await _lock.LockAsync())
            {
                _failedActions.AddLast(task);

                // Caps storage at 30: a 31st stored failure evicts the oldest entry.
                if (_failedActions.Count > MaxQueueCapacity)
                {
                    _failedActions.RemoveFirst();
                }
            }
        }
    }

    public async Task ProcessAll()
    {
        using (await _lock.LockAsync())
        {
            // A snapshot lets successful actions be removed mid-loop. The first filtered failure
            // ends the pass, leaving that action and all later ones queued in their original
            // order.
            var requests = _failedActions.ToArray();
            foreach (var request in requests)
            {
                try
                {
                    await request();
                    _failedActions.Remove(request);
                }
                catch (Exception exception) when (_exceptionsFilter(exception))
                {
                    break;
                }
            }
        }
    }
}
