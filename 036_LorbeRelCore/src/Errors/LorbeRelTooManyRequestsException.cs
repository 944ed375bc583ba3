using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors;

/// <summary>
/// The API refused a request with 429 Too Many Requests.
/// </summary>
public class LorbeRelTooManyRequestsException : HttpContentCarryingException, IKnownException
{
    public LorbeRelTooManyRequestsException(string content, string uri)
        : base("Too many requests. Uri: " + uri, content, uri, 429)
    {
    }

    public KnownExceptions Type => KnownExceptions.LorbeRelTooManyRequests;
}
