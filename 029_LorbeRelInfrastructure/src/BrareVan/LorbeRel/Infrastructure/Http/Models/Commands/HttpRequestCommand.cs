using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

/// <summary>
/// One API request: path, method, optional body, whether it carries the user's token.
/// </summary>
public sealed class HttpRequestCommand
{
    public HttpRequestCommand(string path, HttpMethod method, bool authorized)
    {
        Path = path;
        Method = method;
        Authorized = authorized;
    }

    public string Path { get; }

    public HttpMethod Method { get; }

    public bool Authorized { get; }

    public object? Body { get; private set; }

    public TimeSpan? Timeout { get; private set; }

    /// <summary>
    /// Sends the request to this subdomain of the API host instead of the API host itself.
    /// </summary>
    public string? Subdomain { get; private set; }

    /// <summary>
    /// The error body of a failed response is read into <c>HttpRequestResult.ErrorResponse</c>.
    /// </summary>
    public bool ReadsErrorResponse { get; private set; }

    /// <summary>
    /// Failed responses with these status codes still have their body read into the result data.
    /// </summary>
    public ISet<HttpStatusCode> ParseOnErrorStatusCodes { get; } = new HashSet<HttpStatusCode>();

    /// <summary>
    /// Which failures of this request are not reported as errors.
    /// </summary>
    public ErrorReportingSettings ErrorReporting { get; } = new();

    public HttpRequestCommand WithObjectBody(object body)
    {
        Body = body;
        return this;
    }

    public HttpRequestCommand WithTimeout(TimeSpan timeout)
    {
        Timeout = timeout;
        return this;
    }

    public HttpRequestCommand WithSubdomain(string subdomain)
    {
        Subdomain = subdomain;
        return this;
    }

    public HttpRequestCommand WithParseOnError(HttpStatusCode statusCode)
    {
        ParseOnErrorStatusCodes.Add(statusCode);
        return this;
    }

    public HttpRequestCommand WithErrorResponse()
    {
        ReadsErrorResponse = true;
        return this;
    }
}
