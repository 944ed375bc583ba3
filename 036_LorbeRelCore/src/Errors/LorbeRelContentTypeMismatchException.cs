/*
 * Exception for a response whose content type differs from the expected one. It keeps both types,
 * the URI, the body and the status code.
 */
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors;

public class LorbeRelContentTypeMismatchException : HttpContentCarryingException, IKnownException
{
    public string ExpectedContentType { get; }

    public string ActualContentType { get; }

    public string RequestUri { get; }

    /// <summary>
    /// The base message joins the three strings, e.g. "Expected: application/json Actual: text/html
    /// Uri: /x"; a null part becomes empty.
    /// </summary>
    public LorbeRelContentTypeMismatchException(
        string expectedContentType,
        string actualContentType,
        string requestUri,
        string content,
        int statusCode) : base("Expected: " + expectedContentType + " Actual: " + actualContentType + " Uri: " +
                               requestUri, content, requestUri, statusCode)
    {
        ExpectedContentType = expectedContentType;
        ActualContentType = actualContentType;
        RequestUri = requestUri;
    }

    public KnownExceptions Type => KnownExceptions.LorbeRelContentTypeMismatch;
}
