using System;
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations.Logging;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A new array with the item added at the end.
        /// </summary>
        public static T[] AppendToArray<T>(this T[] array, T item)
        {
            var result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = item;
            return result;
        }

        public static T[] AddToArray<T>(this T[] array, T item) => array.AppendToArray(item);

        public static bool IsMatchingAny(this string name, GlobFormatMatcher[] matchers) => matchers.Any(m => m.IsMatch(name));

        /// <summary>
        /// Lets a task run on without awaiting it; its failure is only logged.
        /// </summary>
        public static async void SafeIgnore(this Task task, bool continueOnCapturedContext = true)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception e)
            {
                IpcLogger.IpcLog.Error("Ignored task failed.", e, nameof(SafeIgnore));
            }
        }
    }
}
