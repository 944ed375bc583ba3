/*
 * Rewraps a LorbeRelApiException under new text, copying its content, URI, status and extra data
 * and keeping it as the inner exception.
 */
namespace LorbeRel.Core.Errors;

public class LorbeRelApiSpecifiedException : LorbeRelApiException
{
    public LorbeRelApiSpecifiedException(string message, LorbeRelApiException exception) :
        base(
            exception.Message,
            exception,
            exception.Content,
            exception.URI,
            exception.StatusCode,
            exception.ResponseReturnedContent,
            exception.AdditionalContent
        )
    {
        // Message overrides the base property, so this text replaces the wrapped message.
        Message = message;
    }

    public override string Message { get; }
}
