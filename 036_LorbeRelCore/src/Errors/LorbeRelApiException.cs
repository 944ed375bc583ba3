using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Errors;

/// <summary>
/// A failed call to the API, with what the response held (see WrapLorbeRelApiException).
/// </summary>
public class LorbeRelApiException : Exception
{
    public LorbeRelApiException(
        string message,
        Exception innerException,
        string content = null,
        string uri = null,
        int statusCode = 0,
        bool responseReturnedContent = false,
        Dictionary<string, object> additionalContent = null)
        : base(message, innerException)
    {
        Content = content;
        URI = uri;
        StatusCode = statusCode;
        ResponseReturnedContent = responseReturnedContent;
        AdditionalContent = additionalContent ?? new Dictionary<string, object>();
    }

    /// <summary>
    /// The response body, size-limited; null when there was none or it could not be read.
    /// </summary>
    public string Content { get; }

    /// <summary>
    /// The request address with its sensitive parts removed.
    /// </summary>
    public string URI { get; }

    /// <summary>
    /// The HTTP status code; 0 when there was no response.
    /// </summary>
    public int StatusCode { get; }

    public bool ResponseReturnedContent { get; }

    public Dictionary<string, object> AdditionalContent { get; }
}
