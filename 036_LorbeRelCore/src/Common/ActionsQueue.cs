/*
 * Runs asynchronous actions and keeps each one that throws an exception accepted by the filter, so
 * it can be retried later. Enqueue first replays the kept actions through ProcessAll, then runs
 * the new action. One AsyncLock guards the kept list, but a new action runs outside that lock.
 */
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Core.Common;

public sealed class ActionsQueue
{
    /// <summary>
    /// Caps the kept list, so the 31st kept failure evicts the oldest one.
    /// </summary>
    private const int MaxQueueCapacity = 30;
    private readonly AsyncLock _lock;
    private readonly LinkedList<Func<Task>> _failedActions;
    private readonly Func<Exception, bool> _exceptionsFilter;

    public ActionsQueue(Func<Exception, bool> exceptionsFilter)
    {
        _lock = new AsyncLock();
        _exceptionsFilter = exceptionsFilter;
        _failedActions = new LinkedList<Func<Task>>();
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
        catch (Exception ex) when (_exceptionsFilter(ex))
        {
            using var _ = await _lock.LockAsync();

            _failedActions.AddLast(task);
            if (_failedActions.Count > MaxQueueCapacity)
                _failedActions.RemoveFirst();
        }
    }

    public async Task ProcessAll()
    {
        using var _ = await _lock.LockAsync();

        // Loops over a snapshot so that successes can be removed during the loop. The first
        // accepted failure ends the pass and leaves it and all later actions queued in their
        // order.
        foreach (var request in _failedActions.ToArray())
        {
            try
            {
                await request();
                _failedActions.Remove(request);
            }
            catch (Exception ex) when (_exceptionsFilter(ex))
            {
                break;
            }
        }
    }
}
