/*
 * Result of one HTTP request. ErrorType, ErrorResponse and Exception describe a failure, and the
 * generic form adds parsed Data.
 */
using System;
using System.Net;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

public class HttpRequestResult
{
    public bool IsSuccess { get; init; }

    public HttpStatusCode? StatusCode { get; init; }

    public ErrorType ErrorType { get; init; }

    public Exception? Exception { get; init; }

    public ErrorResponse? ErrorResponse { get; init; }

    /// <summary>
    /// Never null by default, so callers can read timing without a check.
    /// </summary>
    public HttpRequestProperties Properties { get; init; } = new();
}

public class HttpRequestResult<T> : HttpRequestResult
{
    public T? Data { get; init; }
}
