/*
 * Retries an asynchronous call after failures, waiting a fixed delay between attempts; the
 * non-generic overload wraps the action in a Task<bool> so both share one loop. With retryCount 2
 * there are up to three attempts and two delays; a zero or negative count gives one attempt.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Shared.Net48.Ipc
{
    /// <summary>
    /// The last attempt's exception reaches the caller.
    /// </summary>
    public class GrpcCaller : IGrpcCaller
    {
        public async Task ExecuteRetries(Func<Task> action, int retryCount, int sleepDurationMilliseconds)
        {
            await ExecuteRetries(async () =>
            {
                await action();
                return true;
            }, retryCount, sleepDurationMilliseconds);
        }

        public async Task<T> ExecuteRetries<T>(Func<Task<T>> getStatus, int retryCount, int sleepDurationMilliseconds)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return await getStatus();
                }
                catch (Exception) when (attempt < retryCount)
                {
                    await Task.Delay(sleepDurationMilliseconds);
                }
            }
        }
    }
}
