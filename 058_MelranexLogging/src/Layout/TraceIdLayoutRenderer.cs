/*
 * Renders the current async flow's trace id as a bracketed prefix with a trailing space, or
 * nothing when no id is set.
 */
using System.Text;
using Melranex.Logging.Tracing;
using NLog;
using NLog.LayoutRenderers;

namespace Melranex.Logging.Layout
{
    [LayoutRenderer("traceId")]
    public class TraceIdLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // With id 1a2b3c4d5e6f this appends "[1a2b3c4d5e6f] ".
            if (LoggingTraceIdContext.IsSet)
            {
                builder.Append('[')
                    .Append(LoggingTraceIdContext.Id)
                    .Append(']')
                    .Append(' ');
            }
        }
    }
}
