/*
 * Exception for a deinitialized Telio state that can copy extra key/value pairs into
 * Exception.Data.
 */
namespace LorbeRel.Core.Errors;

public sealed class TelioDeInitializedException : Exception
{
    public TelioDeInitializedException(string message, Dictionary<string, object> additionalContent) : base(message)
    {
        foreach (var content in additionalContent)
        {
            // Dictionary keys are unique and non-null, so Data.Add meets no duplicates here.
            Data.Add(content.Key, content.Value);
        }
    }

    public TelioDeInitializedException(string message)
        : base(message)
    { }
}
