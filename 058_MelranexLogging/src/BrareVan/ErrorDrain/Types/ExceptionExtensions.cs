using System;
using System.Diagnostics;

namespace BrareVan.ErrorDrain.Types
{
    /// <summary>
    /// Tags exceptions with data that crash reports carry (Data entries travel with the exception).
    /// </summary>
    public static class ExceptionExtensions
    {
        public const string FeatureKey = "Feature";
        public const string StackTraceReplacementKey = "StackTraceReplacement";

        /// <summary>
        /// Adds the value under key only when the key is not there yet; the value is built only then.
        /// </summary>
        public static T TryAddData<T>(this T exception, string key, Func<T, object> value) where T : Exception
        {
            if (!exception.Data.Contains(key))
                exception.Data[key] = value(exception);
            return exception;
        }

        /// <summary>
        /// Names the product feature the exception belongs to (e.g. "feature-tp"); a feature set
        /// earlier is kept.
        /// </summary>
        public static T TryAddFeature<T>(this T exception, Func<T, string> feature) where T : Exception
        {
            return exception.TryAddData(FeatureKey, e => feature(e));
        }

        /// <summary>
        /// An exception created to be reported, not thrown, has no stack trace: this stores the
        /// caller's stack (as MethodCallInfo CSV) for the crash reporters to use instead.
        /// </summary>
        public static T StampStackTrace<T>(this T exception) where T : Exception
        {
            return exception.TryAddData(StackTraceReplacementKey, _ => MethodCallInfo.ToCSV(new StackTrace(1, true)));
        }
    }
}
