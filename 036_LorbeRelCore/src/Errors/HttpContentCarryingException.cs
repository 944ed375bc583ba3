using System;

namespace LorbeRel.Core.Errors;

/// <summary>
/// An API failure that keeps the response body, the request address and the HTTP status code.
/// </summary>
public class HttpContentCarryingException : Exception
{
    public HttpContentCarryingException(string message, string content, string uri, int statusCode)
        : base(message)
    {
        Content = content;
        Uri = uri;
        StatusCode = statusCode;
    }

    public string Content { get; }

    public string Uri { get; }

    public int StatusCode { get; }
}
