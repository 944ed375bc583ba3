/*
 * Checks whether a configured server is reachable with an ICMP echo and reports the outcome as a
 * connectivity check result. Run reads the server name from the feature config on each call.
 * SendPing returns the reply, or null when sending throws. Only a reply with status Success
 * passes. A separate connection config flag, also read live, decides whether this check affects
 * the overall verdict.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public sealed class PingCheck : IConnectivityCheck
{
    /// <summary>
    /// When the wait expires, SendPingAsync returns a reply with a non-Success status instead of
    /// throwing.
    /// </summary>
    private static readonly TimeSpan _pingTimeout = TimeSpan.FromSeconds(5);

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<PingCheck> _logger;

    public PingCheck(
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILogger<PingCheck> logger)
    {
        _featureConfig = featureConfig;
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    public bool AffectsVerdict => _connectionFeatureConfig.CurrentValue.IsPingAffectingNoNetVerdict;

    public async Task<ConnectivityCheckResult> Run(CancellationToken ct)
    {
        var server = _featureConfig.CurrentValue.ServerForPingCheck;

        var reply = await SendPing(server, ct).ConfigureAwait(false);

        // Both a null reply (SendPing caught an exception) and any non-Success status, such as
        // TimedOut, give false.
        var result = reply?.Status == IPStatus.Success;
        // The null-forgiving operator holds because a true result implies a non-null reply. For
        // example, an RTT of 23 gives "Ping for host is successful: True. RTT: 23ms". On failure
        // the message is empty and Details ends with ". ".
        var message = result ? $"RTT: {reply!.RoundtripTime}ms" : string.Empty;
        return new ConnectivityCheckResult(result, $"Ping for {server} is successful: {result}. {message}");
    }

    /// <summary>
    /// Sends an ICMP ECHO request to a specified hostname or IP address.
    /// </summary>
    /// <param name="hostnameOrAddress">The hostname or the IP address to send the Echo.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task object that represents the asynchronous operation.</returns>
    private async Task<PingReply?> SendPing(string hostnameOrAddress, CancellationToken ct)
    {
        using Ping pingSender = new Ping();
        // Exceptions such as an unresolvable host or cancellation through ct are logged and become
        // a null reply instead of propagating.
        try
        {
            return await pingSender.SendPingAsync(hostnameOrAddress, _pingTimeout, cancellationToken: ct)
                .ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogWarning("Ping to {HostnameOrAddress} failed with exception: {Exception}", hostnameOrAddress, exception);
        }

        return null;
    }
}
