/*
 * Base for connectivity checks that probe a third-party URL over HTTP. A subclass implements Run
 * and calls SendRequest, which returns true as soon as response headers arrive, whatever the
 * status code. It logs any exception, including a timeout or cancellation, and returns false.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public abstract class BaseThirdPartyConnectivityCheck : IConnectivityCheck
{
    /// <summary>
    /// Applies to each request and is linked with the caller's token, so whichever fires first
    /// cancels the request.
    /// </summary>
    private static readonly TimeSpan _requestTimeout = TimeSpan.FromSeconds(5);

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger _logger;

    public abstract bool AffectsVerdict { get; }

    protected BaseThirdPartyConnectivityCheck(IHttpClientFactory httpClientFactory, ILogger logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    public abstract Task<ConnectivityCheckResult> Run(CancellationToken ct);

    protected async Task<bool> SendRequest(string url, CancellationToken ct)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            cts.CancelAfter(_requestTimeout);
            // The response is only disposed and never inspected, so a 404 or 500 still counts as
            // reachable.
            using var _ = await ExecuteRequest(request, cts.Token).ConfigureAwait(false);
            // If we are here means we are definitely not getting into no net mode.
            return true;
        }
        catch (Exception exception)
        {
            _logger.LogWarning("{url} nonet request failed with exception: {exception}", url, exception);
        }

        return false;
    }

    /// <summary>
    /// A subclass can override this to replace the network send. ResponseHeadersRead lets the call
    /// return before the body is read.
    /// </summary>
    protected virtual async Task<HttpResponseMessage> ExecuteRequest(HttpRequestMessage request, CancellationToken ct)
    {
        using var httpClient = _httpClientFactory.CreateClient();
        return await httpClient
            .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct)
            .ConfigureAwait(false);
    }
}
