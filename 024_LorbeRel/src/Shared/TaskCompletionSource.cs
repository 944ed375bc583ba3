/*
 * Non-generic completion source over the Void-typed one; both setters complete it with
 * default(Void).
 */
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal class TaskCompletionSource : TaskCompletionSource<Void>
    {
        public void TrySetResult()
        {
            TrySetResult(default(Void));
        }

        public void SetResult()
        {
            SetResult(default(Void));
        }
    }
}
