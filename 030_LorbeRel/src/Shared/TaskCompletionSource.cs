/*
 * Non-generic completion source over TaskCompletionSource<Void?> that completes with null through
 * the parameterless SetResult and TrySetResult.
 */
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    internal class TaskCompletionSource : TaskCompletionSource<Void?>
    {
        public void TrySetResult()
        {
            TrySetResult(null);
        }

        public void SetResult()
        {
            SetResult(null);
        }
    }
}
