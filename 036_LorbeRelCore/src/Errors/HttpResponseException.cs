using System;
using System.Net.Http;

namespace LorbeRel.Core.Errors;

/// <summary>
/// A failure while handling an HTTP response; the response goes with it, the cause is the inner
/// exception.
/// </summary>
public class HttpResponseException : Exception
{
    public HttpResponseException(HttpResponseMessage response, Exception innerException)
        : base(innerException?.Message, innerException)
    {
        Response = response;
    }

    public HttpResponseMessage Response { get; }
}
