/*
 * Non-generic completion source over the Void result type, completing with default so callers need
 * not supply a value.
 */
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal class TaskCompletionSource : TaskCompletionSource<Void>
    {
        public void TrySetResult()
        {
            TrySetResult(default);
        }

        public void SetResult()
        {
            SetResult(default);
        }
    }
}
