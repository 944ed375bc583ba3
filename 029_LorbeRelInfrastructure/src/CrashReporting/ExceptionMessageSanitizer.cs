using System;
using System.Reflection;
using System.Text;
using LorbeRel.Core.Interfaces.ErrorHandling;
using Melranex.Logging.Layout;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Masks the machine's user names in an exception's message and in those of its inner exceptions,
/// as the log files mask them.
/// </summary>
public class ExceptionMessageSanitizer : IExceptionMessageSanitizer
{
    private static readonly FieldInfo MessageField =
        typeof(Exception).GetField("_message", BindingFlags.Instance | BindingFlags.NonPublic);

    private readonly TextSanitizer _textSanitizer = new();

    public void Sanitize(Exception ex)
    {
        for (var exception = ex; exception != null; exception = exception.InnerException)
        {
            var message = new StringBuilder(exception.Message);
            _textSanitizer.SanitizeText(message);
            MessageField?.SetValue(exception, message.ToString());
        }
    }
}
