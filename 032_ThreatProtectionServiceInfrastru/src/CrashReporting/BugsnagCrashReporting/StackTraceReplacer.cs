/*
 * For each exception in a report whose Data holds a string under "StackTraceReplacement", parses
 * it as CSV method-call records and drops the frames IsDotnetServicesNamespace flags. The
 * remaining frames become the payload's stacktrace. Exceptions without that entry, or with a
 * non-string value, keep their stack trace.
 */
using Bugsnag.Payload;
using BrareVan.ErrorDrain.Types;
using System.Linq;

namespace ThreatProtectionService.Infrastructure.CrashReporting.BugsnagCrashReporting
{
    /// <summary>
    /// Replaces the Bugsnag stack trace with the one stored in the exception Data field
    /// </summary>
    public static class StackTraceReplacer
    {
        public static void Middleware(Report report)
        {
            foreach (var e in report.Event.Exceptions)
            {
                if (!e.OriginalException.Data.Contains("StackTraceReplacement"))
                {
                    continue;
                }

                if (e.OriginalException.Data["StackTraceReplacement"] is not string replacement)
                {
                    continue;
                }

                // Every generated frame is marked as not in-project via the final false argument.
                var stackTrace = MethodCallInfo.FromCSV(replacement)
                    .Where(i => !i.IsDotnetServicesNamespace())
                    .Select(i => new StackTraceLine(i.FileName, i.LineNumber, i.MethodSignature, false))
                    .ToArray();

                e.AddToPayload("stacktrace", stackTrace);
            }
        }
    }
}
