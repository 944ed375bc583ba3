using System;
using System.Collections;

namespace BrareVan.ErrorDrain.Types
{
    /// <summary>
    /// Reads and carries the data keys exceptions are tagged with (the "Reason" key the service
    /// side sets before an exception crosses the pipe).
    /// </summary>
    public static class ExceptionDataExtensions
    {
        public const string ReasonKey = "Reason";

        /// <summary>
        /// The exception's "Reason" data, or null when it has none.
        /// </summary>
        public static string TryGetReason(this Exception exception)
        {
            return exception.Data.Contains(ReasonKey) ? exception.Data[ReasonKey] as string : null;
        }

        /// <summary>
        /// Copies the source's data entries the exception does not hold yet, and returns it.
        /// </summary>
        public static T WithData<T>(this T exception, Exception source) where T : Exception
        {
            foreach (DictionaryEntry entry in source.Data)
            {
                if (!exception.Data.Contains(entry.Key))
                {
                    exception.Data[entry.Key] = entry.Value;
                }
            }

            return exception;
        }
    }
}
