/*
 * Makes up to two lookups and records whether each returned any address. An empty result counts as
 * failure; exceptions from either resolver are not caught here and leave through Probe. The second
 * lookup needs RecommendedServer, which the recommended-servers probe sets, so it must run before
 * this one.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Checks name resolution twice: the well-known hostname on the Melranex resolver, then the
/// recommended server's hostname on the regular resolver.
/// </summary>
public sealed class DnsResolvingProbe : IDnsResolvingProbe, IProbe
{
    private readonly IDnsResolver _dnsResolver;
    private readonly ITalbeZoResolver _talbeZoResolver;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly ILogger<DnsResolvingProbe> _logger;

    public DnsResolvingProbe(IDnsResolver dnsResolver, ITalbeZoResolver talbeZoResolver, IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig, ILogger<DnsResolvingProbe> logger)
    {
        _dnsResolver = dnsResolver;
        _talbeZoResolver = talbeZoResolver;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _logger = logger;
    }

    public async Task Probe(ProbingResult input)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.DnsResolveProbeEnabled)
        {
            return;
        }

        // No cancellation token is passed, so any timeout must come from the resolver itself.
        IReadOnlyCollection<IPAddress> source = await _talbeZoResolver.Resolve(_lorbeRelFeatureConfig.CurrentValue.WellKnownProbingHostname, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
        input.MicrosoftDomainOnTalbeZoResolveSuccessful = source.Count != 0;
        // Value is safe because the property was assigned on the line above.
        if (!input.MicrosoftDomainOnTalbeZoResolveSuccessful.Value)
        {
            _logger.LogInformation("Failed to resolve microsoft domain on Melranex DNS");
        }

        // Without a recommended server, MelranexDomainResolveSuccessful stays null and is not
        // counted as a failure.
        if (input.RecommendedServer == null)
        {
            return;
        }

        source = await _dnsResolver.Resolve(input.RecommendedServer.HostName, token: CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
        // This flag records the lookup of the recommended server's hostname on the regular
        // resolver.
        input.MelranexDomainResolveSuccessful = source.Count != 0;
        if (!input.MelranexDomainResolveSuccessful.Value)
        {
            _logger.LogInformation("Failed to resolve Melranex server domain");
        }
    }
}
