/*
 * Renders the event's exception through its ToString text, then masks user account names in the
 * builder. An event without an exception adds nothing.
 */
using System;
using System.Text;
using NLog;
using NLog.LayoutRenderers;


namespace Melranex.Logging.Layout
{
    [LayoutRenderer("sanitized-exception")]
    public class SanitizedExceptionRenderer : ExceptionLayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (logEvent.Exception == null)
                return;

            builder.Append(logEvent.Exception);
            // Masking runs over everything the builder holds at this point, not only the exception
            // text just appended.
            _textSanitizer.SanitizeText(builder);
        }

        private readonly TextSanitizer _textSanitizer = new TextSanitizer();
    }
}
