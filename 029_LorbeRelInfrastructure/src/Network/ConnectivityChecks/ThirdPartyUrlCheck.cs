/*
 * Connectivity check that probes a configured third-party URL through the base class's request
 * path, with no request-execution override. Feature config is read on every run, so turning the
 * check on or off, or changing the URL, takes effect without recreating the instance.
 */
using IHttpClientFactory = System.Net.Http.IHttpClientFactory;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Options;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public sealed class ThirdPartyUrlCheck : BaseThirdPartyConnectivityCheck
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public ThirdPartyUrlCheck(
        IHttpClientFactory httpClientFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<ThirdPartyUrlCheck> logger)
        : base(httpClientFactory, logger)
    {
        _featureConfig = featureConfig;
    }

    public override bool AffectsVerdict => true;

    public override async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        // CurrentValue is read once per run, so the enabled flag and the URL come from the same
        // configuration snapshot.
        var featureConfig = _featureConfig.CurrentValue;

        if (!featureConfig.ThirdPartyNonetCheckEnabled)
        {
            // When the check is disabled, it still returns a result with a false verdict rather
            // than being skipped, and no request is sent.
            return new ConnectivityCheckResult(Verdict: false,
                                               Details: "Third-party nonet check is disabled.");
        }

        string url = featureConfig.ThirdPartyInternetConnectivityServiceUrl;
        bool isTpConnected = await SendRequest(url, ct)
            .ConfigureAwait(continueOnCapturedContext: false);

        return new ConnectivityCheckResult(Verdict: isTpConnected,
                                           Details: $"{url} with native DNS is successful: {isTpConnected}.");
    }
}
