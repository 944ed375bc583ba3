/*
 * Helpers that wrap values in completed tasks, give a task a cancellable continuation, and turn a
 * CancellationToken into a task that ends cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal static class TaskExtensions
    {
        public static Task<Task> Wrap(this Task? task)
        {
            return Task.FromResult(task)!;
        }

        public static Task<T?> AsTask<T>(this T? value)
        {
            return Task.FromResult(value);
        }

        public static Task CompletedTask => Task.FromResult(true);

        public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            // A finished task is returned as is. Otherwise the continuation rethrows the task's
            // own exception or returns its result, and the token cancels only that continuation,
            // not the task itself.
            return task.IsCompleted
                ? task
                : task.ContinueWith(
                    completedTask => completedTask.GetAwaiter().GetResult(),
                    cancellationToken,
                    TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
        }

        public static Task AsTask(this CancellationToken token)
        {
            var tcs = new TaskCompletionSource<object>();
            // The returned task completes only through cancellation of the token.
            token.Register(() => tcs.TrySetCanceled());
            return tcs.Task;
        }
    }
}
