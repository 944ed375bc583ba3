/*
 * Provides an async lock built on a one-slot semaphore. LockAsync waits for the slot and returns a
 * Releaser whose Dispose frees it. RunLocked wraps a delegate in that using pattern.
 */
namespace LorbeRel.Core.Concurrency;

public sealed class AsyncLock
{
    private readonly SemaphoreSlim _mutex = new(1, 1);

    public async Task<IDisposable> LockAsync(CancellationToken ct = default)
    {
        // If ct is cancelled while waiting, the exception propagates and no Releaser is created,
        // so nothing needs releasing.
        await _mutex.WaitAsync(ct);
        return new Releaser(_mutex);
    }

    [Obsolete("Should be replaced with TryLock method when it will become available")]
    public bool IsLocked => _mutex.CurrentCount == 0;

    public async Task RunLocked(Func<Task> codeToRun, CancellationToken ct = default)
    {
        using (await LockAsync(ct))
        {
            await codeToRun();
        }
    }

    private class Releaser : IDisposable
    {
        private readonly SemaphoreSlim _mutex;

        public Releaser(SemaphoreSlim mutex) => _mutex = mutex;

        public void Dispose() => _mutex.Release();
    }
}
