/*
 * Fetches server recommendations for the device's current coordinates from the API without
 * authentication and keeps the first server returned. That server goes into
 * ProbingResult.RecommendedServer, which the DNS, ping and TLS probes read afterwards. The fetch
 * counts as successful only when at least one server comes back. Otherwise the flag is false and
 * the request's exception message, if there was one, is logged.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

public sealed class RecommendedServersProbe : IRecommendedServersProbe, IProbe
{
    /// <summary>
    /// Relative path; the query built below is appended to it as parameters.
    /// </summary>
    private const string ServerRecommendationEndPoint = "v1/servers/recommendations";
    private readonly TimeSpan _recommendationsEndpointTimeout;
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILocationProvider _locationProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly ILogger<RecommendedServersProbe> _logger;

    public RecommendedServersProbe(IHttpRequestProcessor httpRequestProcessor, ILocationProvider locationProvider, IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig, ILogger<RecommendedServersProbe> logger)
    {
        _recommendationsEndpointTimeout = TimeSpan.FromSeconds(5.0);
        _httpRequestProcessor = httpRequestProcessor;
        _locationProvider = locationProvider;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _logger = logger;
    }

    public async Task Probe(ProbingResult input)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.RecommendedServersProbeEnabled)
        {
            return;
        }

        // Uses the Standard group with the current location's coordinates; the nulls leave the
        // other fields unset.
        RecommendedServerDto recommendedServerDto = new RecommendedServerDto(_locationProvider.CurrentLocation.Coordinates, null, ServerGroup.Standard, null, null, 20);
        // Requests are unauthorized and time out after 5 s. isMelranex: false selects the
        // non-Melranex query form.
        HttpRequestCommand requestCommand = HttpRequestCommandFactory.CreateUnauthorized(new ResourceUriBuilder(ServerRecommendationEndPoint).AddParameters(new LorbeRel.Infrastructure.Servers.Api.ServerQueryBuilder().BuildRecommendationsQuery(recommendedServerDto, isAutoProtocolSelected: false).Parameters).Build(), HttpMethod.Get).WithTimeout(_recommendationsEndpointTimeout);
        Core.Models.Servers.Server? server = null;
        // No cancellation token is passed, so only the command's timeout limits the wait.
        BrareVan.LorbeRel.Infrastructure.Http.Models.Result.HttpRequestResult<Core.Models.Servers.Server[]> httpRequestResult = await _httpRequestProcessor.Execute<Core.Models.Servers.Server[]>(requestCommand, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
        if (httpRequestResult.Data != null && httpRequestResult.Data.Length != 0)
        {
            // Only the first server is kept, even when the response holds several.
            server = httpRequestResult.Data![0];
        }

        // On failure RecommendedServer is left unchanged; in a fresh ProbingResult it stays null,
        // so dependent probes skip their server checks.
        if (server != null)
        {
            input.RecommendedServer = server;
            input.RecommendedServerFetchSuccessful = true;
        }
        else
        {
            input.RecommendedServerFetchSuccessful = false;
            // When the response carried no servers but no exception either, the logged message is
            // null.
            _logger.LogInformation("Failed to fetch recommended servers. Exception message: {Message}", httpRequestResult.Exception?.Message);
        }
    }
}
