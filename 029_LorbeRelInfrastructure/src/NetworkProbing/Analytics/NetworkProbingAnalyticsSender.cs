/*
 * Turns a ProbingResult into a flat dictionary of named outcomes, logs it and sends it as a
 * developer analytics event. There is one method per probing flow, each tagged with a ProbingFlow
 * value and the trigger that started the run. Each field is a nullable property of ProbingResult,
 * so a probe that was disabled or skipped arrives as a null value rather than false. The
 * disconnected flow reports more fields because its executor run includes the TLS handshake and
 * device time probes.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Infrastructure.NetworkProbing.Analytics;

public class NetworkProbingAnalyticsSender : INetworkProbingAnalyticsSender
{
    private readonly IDeveloperAnalytics _developerAnalytics;

    private readonly ILogger<NetworkProbingAnalyticsSender> _logger;

    public NetworkProbingAnalyticsSender(IDeveloperAnalytics developerAnalytics, ILogger<NetworkProbingAnalyticsSender> logger)
    {
        _developerAnalytics = developerAnalytics;
        _logger = logger;
    }

    public void SendVpnConnectedAnalytics(ProbingResult probingResult, ExecutionTrigger executionTrigger)
    {
        // The trigger is sent as its enum name under the key ExecutionTime; the five outcome keys
        // match the probes run by the connected flow.
        Dictionary<string, object> dictionary = new Dictionary<string, object>
        {
            { "ProbingFlow", "VpnConnected" },
            { "ExecutionTime", executionTrigger.ToString() },
            { "RecommendedServerFetchSuccessful", probingResult.RecommendedServerFetchSuccessful },
            { "MicrosoftDomainOnTalbeZoResolveSuccessful", probingResult.MicrosoftDomainOnTalbeZoResolveSuccessful },
            { "MelranexDomainResolveSuccessful", probingResult.MelranexDomainResolveSuccessful },
            { "RecommendedServerIpPingSuccessful", probingResult.RecommendedServerIpPingSuccessful },
            { "MicrosoftDomainPingSuccessful", probingResult.MicrosoftDomainPingSuccessful }
        };
        // The whole dictionary is passed as the single structured logging argument named results.
        _logger.LogInformation("Sending VpnConnected network probing results {results}", dictionary);
        // Null is passed as the second argument.
        _developerAnalytics.SendDeveloperAnalyticsEvent(dictionary, null);
    }

    public void SendVpnDisconnectedAnalytics(ProbingResult probingResult, ExecutionTrigger executionTrigger)
    {
        // Adds the TLS handshake result and the clock offset in two forms, a TimeSpan and seconds
        // as a double, to the five connected-flow fields.
        Dictionary<string, object> dictionary = new Dictionary<string, object>
        {
            { "ProbingFlow", "VpnDisconnected" },
            { "ExecutionTime", executionTrigger.ToString() },
            { "MelranexDomainResolveSuccessful", probingResult.MelranexDomainResolveSuccessful },
            { "MicrosoftDomainOnTalbeZoResolveSuccessful", probingResult.MicrosoftDomainOnTalbeZoResolveSuccessful },
            { "RecommendedServerFetchSuccessful", probingResult.RecommendedServerFetchSuccessful },
            { "RecommendedServerIpPingSuccessful", probingResult.RecommendedServerIpPingSuccessful },
            { "MicrosoftDomainPingSuccessful", probingResult.MicrosoftDomainPingSuccessful },
            { "CalroRioTlsHandshakeSuccessful", probingResult.CalroRioTlsHandshakeSuccessful },
            { "DeviceTimeSynchronizationDifference", probingResult.DeviceTimeSynchronizationDifference },
            { "DeviceTimeSynchronizationDifferenceInSeconds", probingResult.DeviceTimeSynchronizationDifferenceInSeconds }
        };
        // Logged before sending, so a send failure still leaves the results in the log.
        _logger.LogInformation("Sending VpnDisconnected network probing results {results}", dictionary);
        _developerAnalytics.SendDeveloperAnalyticsEvent(dictionary, null);
    }
}
