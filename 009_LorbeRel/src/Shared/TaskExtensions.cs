/*
 * Small Task helpers: wrapping values and tasks in completed tasks, and bridging CancellationToken
 * into task form.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal static class TaskExtensions
    {
        public static Task<Task> Wrap(this Task task)
        {
            // The inner task is returned as it is, not awaited, so its own state is unaffected.
            return Task.FromResult(task);
        }

        public static Task<T> AsTask<T>(this T value)
        {
            return Task.FromResult(value);
        }

        public static Task CompletedTask
        {
            get
            {
                // Builds a new completed Task<bool> on each access.
                return Task.FromResult(true);
            }
        }
        
        public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            if (task.IsCompleted)
            {
                // Already-finished tasks are returned unchanged, even if the token is already
                // cancelled.
                return task;
            }

            // If the token fires first the returned task is cancelled while the original keeps
            // running; otherwise GetResult passes on the result or the original exception, not an
            // AggregateException.
            return task.ContinueWith(
                completedTask => completedTask.GetAwaiter().GetResult(),
                cancellationToken,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        public static Task AsTask(this CancellationToken token)
        {
            var tcs = new TaskCompletionSource<object>();
            // The task completes only by cancellation; a token that is never cancelled leaves it
            // pending.
            token.Register(() => tcs.TrySetCanceled());
            return tcs.Task;
        }
    }
}
