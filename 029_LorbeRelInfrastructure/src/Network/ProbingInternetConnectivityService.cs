/*
 * Decides whether the internet is reachable by sending one GET to a third-party URL taken from the
 * feature config. Before sending, it passes the request to TryResolveDns with the injected
 * resolver and the parallel-DNS flag. Response headers arriving within the time budget mean
 * connected. Any exception, including a timeout, a failed resolution step or an invalid URL, means
 * not connected.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Interfaces;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.Network;

/// <summary>
/// Tests if internet connection is available.
/// </summary>
public sealed class ProbingInternetConnectivityService : IProbingInternetConnectivityService
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IDnsResolver _dnsResolver;
    /// <summary>
    /// Fixed at three seconds in the constructor. One token covers both the DNS step and the send,
    /// so they share this budget.
    /// </summary>
    private readonly TimeSpan _connectivityTestTimeout;

    public ProbingInternetConnectivityService(
        IHttpClientFactory httpClientFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IDnsResolver dnsResolver)
    {
        _httpClientFactory = httpClientFactory;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dnsResolver = dnsResolver;
        _connectivityTestTimeout = TimeSpan.FromSeconds(3);
    }

    public async Task<bool> IsConnectedToInternet()
    {
        try
        {
            using var httpClient = _httpClientFactory.CreateClient();
            // Created inside the try block, so cancellation when the budget expires is caught and
            // yields false.
            using var tokenSource = new CancellationTokenSource(_connectivityTestTimeout);
            using var request = new HttpRequestMessage(HttpMethod.Get, _lorbeRelFeatureConfig.CurrentValue.ThirdPartyInternetConnectivityServiceUrl);
            await request.TryResolveDns(_dnsResolver, _sharedFeatureConfig.CurrentValue.ParallelDnsQueriesEnabled, tokenSource.Token).ConfigureAwait(false);
            // The status code is ignored, so an error response still returns true.
            using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, tokenSource.Token).ConfigureAwait(false);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
