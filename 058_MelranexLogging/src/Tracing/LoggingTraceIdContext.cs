/*
 * Keeps a trace id per async flow, so an id set in one call chain follows its awaits but does not
 * leak into unrelated flows.
 */
using System;
using System.Threading;

namespace Melranex.Logging.Tracing
{
    public static class LoggingTraceIdContext
    {
        private static readonly AsyncLocal<string> Identifier = new AsyncLocal<string>();

        public static void TrySet()
        {
            if (!IsSet)
            {
                ForceSet();
            }
        }

        public static void ForceSet()
        {
            // A GUID string is 36 characters; Substring(24, 12) takes its final group of 12 hex
            // digits.
            Identifier.Value = Guid.NewGuid().ToString().Substring(24, 12);
        }

        public static void Clear()
        {
            // The empty string counts as unset, so TrySet will create a new id afterwards.
            Identifier.Value = string.Empty;
        }


        public static string Id => Identifier.Value;
        public static bool IsSet => !string.IsNullOrEmpty(Identifier.Value);
    }
}
