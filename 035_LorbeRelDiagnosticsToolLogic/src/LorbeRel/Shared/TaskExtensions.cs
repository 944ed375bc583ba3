using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal static class TaskExtensions
    {
        /// <summary>
        /// Completes only as cancelled. If the token is never cancelled, the task never completes.
        /// </summary>
        public static Task AsTask(this CancellationToken token)
        {
            var tcs = new TaskCompletionSource<object>();
            token.Register(() => tcs.TrySetCanceled());
            return tcs.Task;
        }
    }
}
