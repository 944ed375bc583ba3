using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    /// <summary>
    /// Lets a task run on without awaiting it; a failure is traced, never rethrown.
    /// </summary>
    internal static class SafeTaskExtensions
    {
        public static async void SafeIgnore(this Task task)
        {
            await task.SafeDiscard();
        }

        public static async Task SafeDiscard(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Trace.TraceError($"Ignored task failed: {e}");
            }
        }
    }
}
