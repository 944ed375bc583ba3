/*
 * Runs the Melranex endpoint check through the shared HTTP request processor. A feature flag, read
 * on each run, picks one of two V2 request types. The processor's completion flag becomes the
 * verdict.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public sealed class MelranexEndpointCheck : IMelranexEndpointCheck
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public MelranexEndpointCheck(IHttpRequestProcessor httpRequestProcessor, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Always counts toward the overall verdict, unlike PingCheck, whose effect depends on
    /// configuration.
    /// </summary>
    public bool AffectsVerdict => true;

    public async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        // CurrentValue is read on every call, so a changed flag takes effect on the next run.
        var request = _featureConfig.CurrentValue.IsMelranexEndpointCheckV2NoNetCheckEnabled
            ? new MelranexEndpointCheckHeadRequestV2()
            : new MelranexEndpointCheckRequestV2();
        var result = await _httpRequestProcessor.RequestWithExecutionPolicyInContext(request, ct).ConfigureAwait(false);
        // The verdict is RequestCompleted alone. RequestResult only appears in the Details text.
        return new ConnectivityCheckResult(result.RequestCompleted, $"MelranexEndpointCheckV2. Result: {result.RequestResult}.");
    }
}
