/*
 * Pings the well-known probing hostname and then the recommended server's address, writing one
 * flag for each. The pings are synchronous, each blocking up to 3 seconds, so a call can hold the
 * thread for about 6 seconds before it returns an already completed task.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

public sealed class PingingProbe : IPingingProbe, IProbe
{
    private const int PingTimeoutMilliseconds = 3_000;

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly ILogger<PingingProbe> _logger;

    public PingingProbe(IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig, ILogger<PingingProbe> logger)
    {
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _logger = logger;
    }

    public Task Probe(ProbingResult input)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.PingProbeEnabled)
        {
            return Task.CompletedTask;
        }

        input.MicrosoftDomainPingSuccessful = TryPing(_lorbeRelFeatureConfig.CurrentValue.WellKnownProbingHostname);
        if (!input.MicrosoftDomainPingSuccessful.Value)
        {
            _logger.LogInformation("Microsoft domain ping has failed");
        }

        // With no recommended server, RecommendedServerIpPingSuccessful stays null and does not
        // count as a failure.
        if (input.RecommendedServer == null)
        {
            return Task.CompletedTask;
        }

        input.RecommendedServerIpPingSuccessful = TryPing(input.RecommendedServer.Station);
        if (!input.RecommendedServerIpPingSuccessful.Value)
        {
            _logger.LogInformation("Recommended server IP ping has failed");
        }

        return Task.CompletedTask;
    }

    private static bool TryPing(string hostnameOrAddress)
    {
        using Ping ping = new Ping();
        try
        {
            // Sends an empty payload; only IPStatus.Success counts, so a timeout or unreachable
            // status gives false.
            return ping.Send(hostnameOrAddress, PingTimeoutMilliseconds, Array.Empty<byte>()).Status == IPStatus.Success;
        }
        catch
        {
            // Any exception from Ping, such as an unresolvable name, becomes false.
            return false;
        }
    }
}
