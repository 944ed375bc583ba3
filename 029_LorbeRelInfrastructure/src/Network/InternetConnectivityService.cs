using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.Network;

namespace LorbeRel.Infrastructure.Network;

/// <summary>
/// Internet reachability through the probing connectivity service; API reachability through one
/// unauthorized request to the API's IP insights endpoint, where any answer short of a server error
/// counts as reachable. A status set by QA (SetCurrentQaStatus) answers both checks until cleared.
/// </summary>
public sealed class InternetConnectivityService : IInternetConnectivityService
{
    private const string ApiReachabilityPath = "v1/helpers/ips/insights";
    private static readonly TimeSpan ApiReachabilityTimeout = TimeSpan.FromSeconds(5);

    private readonly IProbingInternetConnectivityService _probingInternetConnectivityService;
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private volatile object? _qaStatus;

    public InternetConnectivityService(
        IProbingInternetConnectivityService probingInternetConnectivityService,
        IHttpRequestProcessor httpRequestProcessor)
    {
        _probingInternetConnectivityService = probingInternetConnectivityService;
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<bool> GetConnectionStatus(CancellationToken ct = default)
    {
        if (_qaStatus is bool qaStatus)
        {
            return qaStatus;
        }

        ct.ThrowIfCancellationRequested();
        return await _probingInternetConnectivityService.IsConnectedToInternet().ConfigureAwait(false);
    }

    public void SetCurrentQaStatus(bool? value) => _qaStatus = value;

    public async Task<bool> GetMelranexApiStatus(CancellationToken ct)
    {
        if (_qaStatus is bool qaStatus)
        {
            return qaStatus;
        }

        var request = HttpRequestCommandFactory.CreateUnauthorized(ApiReachabilityPath, HttpMethod.Get)
            .WithTimeout(ApiReachabilityTimeout);
        var result = await _httpRequestProcessor.Execute(request, ct).ConfigureAwait(false);
        return result.StatusCode is { } statusCode && (int)statusCode < 500;
    }
}
