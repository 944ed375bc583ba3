/*
 * Exception for token failures that carries a LorbeRelAPITokenExceptionType. The second
 * constructor also keeps the HTTP response involved.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors;

public class LorbeRelAPITokenException : Exception, IAdditionalInfoException
{
    public LorbeRelAPITokenExceptionType Type { get; }
    public HttpResponseMessage ResponseMessage { get; }

    /// <summary>
    /// Starts empty, and because the property is getter-only, callers add entries rather than
    /// replace the dictionary.
    /// </summary>
    public Dictionary<string, object> AdditionalContent { get; } = new();

    public LorbeRelAPITokenException(
        LorbeRelAPITokenExceptionType type,
        string message = null,
        Exception innerException = null) : base(message, innerException)
    {
        Type = type;
    }

    /// <summary>
    /// ResponseMessage stays null when the first constructor is used instead.
    /// </summary>
    public LorbeRelAPITokenException(
        LorbeRelAPITokenExceptionType type,
        HttpResponseMessage responseMessage,
        string message = null,
        Exception innerException = null) : base(message, innerException)
    {
        Type = type;
        ResponseMessage = responseMessage;
    }
}
