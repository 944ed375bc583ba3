using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Startup;

/// <summary>
/// Lets a startup handler wait until another part releases the same id. A release that comes
/// first is kept, so the next wait on that id returns at once; each completed wait is consumed, so
/// a later wait on the same id waits for a new release.
/// </summary>
public sealed class HandlerCompletionWaiter
    : Abstractions.Startup.IHandlerCompletionWaiter,
      global::BrareVan.LorbeRel.Security.Contracts.UserSession.IHandlerCompletionWaiter
{
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<bool>> _waits = new();

    public async Task Wait(Guid id, CancellationToken ct)
    {
        var completion = _waits.GetOrAdd(id, _ => NewCompletion());
        await completion.Task.WaitAsync(ct).ConfigureAwait(false);
        _waits.TryRemove(new(id, completion));
    }

    public void Release(Guid id) => _waits.GetOrAdd(id, _ => NewCompletion()).TrySetResult(true);

    private static TaskCompletionSource<bool> NewCompletion() => new(TaskCreationOptions.RunContinuationsAsynchronously);
}
