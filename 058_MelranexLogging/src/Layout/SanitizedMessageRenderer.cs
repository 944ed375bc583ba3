/*
 * Renders the event's message the way the base message renderer does, then masks user account
 * names in the result.
 */
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Melranex.Logging.Layout
{
    [LayoutRenderer("sanitized-message")]
    public class SanitizedMessageRenderer : MessageLayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            base.Append(builder, logEvent);
            _textSanitizer.SanitizeText(builder);

        }

        private readonly TextSanitizer _textSanitizer = new TextSanitizer();
    }
}
