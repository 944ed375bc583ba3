/*
 * Helpers that wrap values and tokens in tasks and let a wait end early on cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal static class TaskExtensions
    {
        public static Task<Task> Wrap(this Task task)
        {
            return Task.FromResult(task);
        }

        public static Task<T> AsTask<T>(this T value)
        {
            return Task.FromResult(value);
        }

        /// <summary>
        /// Each access builds a new completed Task&lt;bool&gt;.
        /// </summary>
        public static Task CompletedTask => Task.FromResult(true);

        /// <summary>
        /// If the token fires first, the returned task is canceled while the original task keeps
        /// running. Otherwise GetResult passes on the original task's result or its exception.
        /// </summary>
        public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            if (task.IsCompleted) return task;
            return task.ContinueWith(
                completedTask => completedTask.GetAwaiter().GetResult(),
                cancellationToken,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        /// <summary>
        /// The returned task never completes unless the token is canceled.
        /// </summary>
        public static Task AsTask(this CancellationToken token)
        {
            var tcs = new TaskCompletionSource<object>();
            token.Register(
                () =>
                {
                    tcs.TrySetCanceled();
                }, useSynchronizationContext: false);
            return tcs.Task;
        }
    }
}
