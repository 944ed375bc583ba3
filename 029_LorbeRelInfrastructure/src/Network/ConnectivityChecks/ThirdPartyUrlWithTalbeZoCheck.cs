/*
 * Runs the same third-party URL probe as the plain check, but each outgoing request first goes
 * through DNS resolution with the injected IDnsResolver before the base class executes it. Two
 * option monitors are used. The LorbeRel feature config supplies the enable flag and the URL, and
 * the shared feature config decides, per request, whether DNS queries run in parallel. Both are
 * read live, so changes apply on the next run or request.
 */
using IHttpClientFactory = System.Net.Http.IHttpClientFactory;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Dns;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public sealed class ThirdPartyUrlWithTalbeZoCheck : BaseThirdPartyConnectivityCheck
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IDnsResolver _dnsResolver;
    private readonly ILogger _logger;

    public ThirdPartyUrlWithTalbeZoCheck(
        IHttpClientFactory httpClientFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IDnsResolver dnsResolver,
        ILogger<ThirdPartyUrlWithTalbeZoCheck> logger)
        : base(httpClientFactory, logger)
    {
        _featureConfig = featureConfig;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dnsResolver = dnsResolver;
        _logger = logger;
    }

    public override bool AffectsVerdict => true;

    public override async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        // A single snapshot per run keeps the enabled flag and the URL consistent with each other.
        var featureConfig = _featureConfig.CurrentValue;

        if (!featureConfig.ThirdPartyNonetCheckEnabled)
        {
            // When disabled, this returns before SendRequest, so no request or DNS resolution is
            // started from this run.
            return new ConnectivityCheckResult(Verdict: false,
                                               Details: "Third-party nonet check is disabled.");
        }

        string url = featureConfig.ThirdPartyInternetConnectivityServiceUrl;
        bool isTpConnected = await SendRequest(url, ct)
            .ConfigureAwait(continueOnCapturedContext: false);

        return new ConnectivityCheckResult(Verdict: isTpConnected,
                                           Details: $"{url} with TalbeZo is successful: {isTpConnected}.");
    }

    /// <summary>
    /// Overrides the base request-execution hook. DNS resolution is attempted on the request and
    /// awaited in full, and only then does the base implementation run with the same request
    /// object.
    /// </summary>
    protected override async Task<HttpResponseMessage> ExecuteRequest(HttpRequestMessage request, CancellationToken ct)
    {
        // ParallelDnsQueriesEnabled is read for each request rather than captured at construction,
        // and the run's cancellation token is forwarded to the resolution step as well.
        await request.TryResolveDns(_dnsResolver,
                                    _sharedFeatureConfig.CurrentValue.ParallelDnsQueriesEnabled,
                                    _logger,
                                    ct)
            .ConfigureAwait(continueOnCapturedContext: false);

        return await base.ExecuteRequest(request, ct)
            .ConfigureAwait(continueOnCapturedContext: false);
    }
}
