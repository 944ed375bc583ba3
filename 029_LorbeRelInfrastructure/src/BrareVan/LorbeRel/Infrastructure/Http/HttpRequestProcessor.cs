/*
 * Every Execute path ends in Send. Send builds the address, adds a bearer token and a JSON body
 * when needed, and sends under a linked timeout. It then maps the response, or a caught exception,
 * into an HttpRequestResult that carries the duration and the desensitized URL.
 */
#nullable enable
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Infrastructure.Api;
using Newtonsoft.Json;

namespace BrareVan.LorbeRel.Infrastructure.Http;

/// <summary>
/// Sends each command over one HttpClient on the API base address (Consts.DefaultBaseUrl), set up as
/// BareLorbeRelApiClient's; authorized commands carry the user's current token as a bearer header.
/// Failures come back as results, never as exceptions. No retries or fallbacks: the execution-policy
/// request is a plain send.
/// </summary>
public sealed class HttpRequestProcessor : IHttpRequestProcessor
{
    private readonly HttpClient _client;

    // Lazy: the token provider is resolved on the first authorized request only.
    private readonly Lazy<IUserTokenProvider> _userTokenProvider;

    public HttpRequestProcessor(Lazy<IUserTokenProvider> userTokenProvider)
        : this(userTokenProvider, ApiJson.CreateApiClient())
    {
    }

    internal HttpRequestProcessor(Lazy<IUserTokenProvider> userTokenProvider, HttpClient client)
    {
        _userTokenProvider = userTokenProvider;
        _client = client;
        // Added to the client's default headers once, in the constructor, so every request asks
        // for JSON.
        _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
    }

    /// <summary>
    /// readData is false, so the body is never parsed into Data; the object type argument exists
    /// only to satisfy Send.
    /// </summary>
    public async Task<HttpRequestResult> Execute(HttpRequestCommand command, CancellationToken ct = default) =>
        await Send<object>(command, false, ct).ConfigureAwait(false);

    public Task<HttpRequestResult<T>> Execute<T>(HttpRequestCommand command, CancellationToken ct = default) =>
        Send<T>(command, true, ct);

    public Task<HttpRequestResult> RequestWithExecutionPolicyInContext(HttpRequestCommand command, CancellationToken ct = default) =>
        Execute(command, ct);

    private async Task<HttpRequestResult<T>> Send<T>(HttpRequestCommand command, bool readData, CancellationToken ct)
    {
        // Cancels when either the caller's token fires or the command's own timeout elapses; the
        // catch block checks ct to tell these two apart.
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
        if (command.Timeout is { } limit)
        {
            timeout.CancelAfter(limit);
        }

        Uri uri = Address(command);
        var stopwatch = Stopwatch.StartNew();
        try
        {
            using var request = new HttpRequestMessage(command.Method, uri);
            if (command.Authorized)
            {
                // The token is fetched under the linked token, so the command timeout also limits
                // this call; an empty token sends the request without an Authorization header.
                string token = await _userTokenProvider.Value.GetCurrentTokenAsync(false, timeout.Token).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
            }

            if (command.Body != null)
            {
                request.Content = new StringContent(ApiJson.Serialize(command.Body), Encoding.UTF8, "application/json");
            }

            using var response = await _client.SendAsync(request, timeout.Token).ConfigureAwait(false);
            // The whole body is read as a string first, because both Data and ErrorResponse are
            // parsed from it.
            string body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var properties = new HttpRequestProperties
            {
                HttpRequestDuration = stopwatch.Elapsed,
                TransferProtocol = response.Version,
                UsedUrl = uri.Desensitize()
            };
            // Data is parsed on success, or on an error status the command lists. For example, a
            // 404 in ParseOnErrorStatusCodes gets Data filled, while an unlisted 404 leaves it
            // default.
            bool parse = readData && (response.IsSuccessStatusCode || command.ParseOnErrorStatusCodes.Contains(response.StatusCode));
            return new HttpRequestResult<T>
            {
                IsSuccess = response.IsSuccessStatusCode,
                StatusCode = response.StatusCode,
                ErrorType = response.IsSuccessStatusCode ? ErrorType.None : ToErrorType(response.StatusCode),
                ErrorResponse = !response.IsSuccessStatusCode && command.ReadsErrorResponse ? ReadErrorResponse(body) : null,
                Data = parse ? ApiJson.Deserialize<T>(body) : default,
                Properties = properties
            };
        }
        catch (Exception e) when (e is HttpRequestException or OperationCanceledException or JsonException or System.Text.Json.JsonException)
        {
            // Caller cancellation becomes Cancelled; any other cancellation, from the command
            // timeout or from HttpClient's own timeout, becomes Timeout. JSON errors become
            // Invalid, and exception types outside the filter propagate to the caller.
            ErrorType errorType = e switch
            {
                OperationCanceledException when ct.IsCancellationRequested => ErrorType.Cancelled,
                OperationCanceledException => ErrorType.Timeout,
                HttpRequestException => ErrorType.ConnectFailure,
                _ => ErrorType.Invalid
            };
            // In an exception result StatusCode stays null and IsSuccess stays false.
            return new HttpRequestResult<T>
            {
                ErrorType = errorType,
                Exception = e,
                Properties = new HttpRequestProperties { HttpRequestDuration = stopwatch.Elapsed, UsedUrl = uri.Desensitize() }
            };
        }
    }

    /// <summary>
    /// The command path is relative to the API host, or to its subdomain when the command names one.
    /// </summary>
    private Uri Address(HttpRequestCommand command)
    {
        // Requires the client's BaseAddress to be set; a null address makes UriBuilder throw.
        var baseAddress = new UriBuilder(_client.BaseAddress!);
        if (!string.IsNullOrEmpty(command.Subdomain))
        {
            // For example, subdomain "eu" on host api.example.com gives eu.api.example.com.
            baseAddress.Host = $"{command.Subdomain}.{baseAddress.Host}";
        }

        return new Uri(baseAddress.Uri, command.Path);
    }

    /// <summary>
    /// 401 and 429 have their own types and any 5xx is ServerError; other failing codes such as 403
    /// or 404 fall through to Unknown.
    /// </summary>
    private static ErrorType ToErrorType(HttpStatusCode statusCode) => statusCode switch
    {
        HttpStatusCode.Unauthorized => ErrorType.InvalidCredential,
        HttpStatusCode.TooManyRequests => ErrorType.RateLimit,
        _ when (int)statusCode >= 500 => ErrorType.ServerError,
        _ => ErrorType.Unknown
    };

    /// <summary>
    /// Returns null when the body has no error message or isn't valid JSON; a null message text
    /// becomes an empty string.
    /// </summary>
    private static ErrorResponse? ReadErrorResponse(string body)
    {
        try
        {
            ErrorMessage? message = ApiJson.Deserialize<Error>(body)?.Message;
            return message == null ? null : new ErrorResponse { Code = message.Code, Message = message.Message ?? string.Empty };
        }
        catch (Exception e) when (e is JsonException or System.Text.Json.JsonException)
        {
            return null;
        }
    }
}
