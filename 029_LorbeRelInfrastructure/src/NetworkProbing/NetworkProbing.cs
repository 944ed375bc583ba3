/*
 * Runs network probes on two paths, one while the VPN is disconnected and one while it is
 * connected, and sends their results to analytics. Each public flow runs a gate check, asks the
 * executor for the probe results, runs the same gate again only when the results contain failures,
 * and then hands the result to the analytics sender. Feature flags are read from the options
 * monitor at every check, so a flag change applies to the next gate evaluation. Both flows catch
 * and log every exception, so callers never see a fault from probing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.NetworkProbing.Analytics;
using LorbeRel.FeatureConfig;
using LorbeRel.Infrastructure.Network;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.NetworkProbing;

public class NetworkProbing : INetworkProbing
{
    private readonly IProbingExecutor _probingExecutor;
    private readonly ILogger<NetworkProbing> _logger;
    private readonly IProbingInternetConnectivityService _probingInternetConnectivityService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly INetworkProbingAnalyticsSender _networkProbingAnalyticsSender;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;

    public NetworkProbing(IProbingExecutor probingExecutor,
        ILogger<NetworkProbing> logger,
        IProbingInternetConnectivityService probingInternetConnectivityService,
        IVpnConnectionStateService vpnConnectionStateService,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        INetworkProbingAnalyticsSender networkProbingAnalyticsSender,
        IKillSwitchSettingsManager killSwitchSettingsManager)
    {
        _probingExecutor = probingExecutor;
        _logger = logger;
        _probingInternetConnectivityService = probingInternetConnectivityService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _networkProbingAnalyticsSender = networkProbingAnalyticsSender;
        _killSwitchSettingsManager = killSwitchSettingsManager;
    }

    /// <summary>
    /// The steps are gate, probe, re-gate if needed, then send. If the first gate fails, no probes
    /// run and nothing is sent. A result without failures is sent without another check. A result
    /// with failures is dropped when the gate no longer passes, for example when the VPN became
    /// active or internet access was lost while the probes ran.
    /// </summary>
    public async Task VpnDisconnectedProbingFlow(ExecutionTrigger executionTrigger)
    {
        try
        {
            _logger.LogInformation("Starting VpnDisconnected network probing flow");
            if (!await CanFullProbe().ConfigureAwait(false))
            {
                _logger.LogInformation("VpnDisconnected ({Trigger}) probing stopped because pre-probe check failed", executionTrigger);
                return;
            }

            var probingResult = await _probingExecutor.ExecuteDisconnectedFlowProbes().ConfigureAwait(false);
            // For a result without failures the && short-circuits, so the second gate call and its
            // awaited checks are skipped entirely.
            if (probingResult.HasFailures && !await CanFullProbe().ConfigureAwait(false))
            {
                _logger.LogInformation("VpnDisconnected ({Trigger}) probing has failures but results are not sent because post-probe check failed", executionTrigger);
                return;
            }

            _networkProbingAnalyticsSender.SendVpnDisconnectedAnalytics(probingResult, executionTrigger);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "An exception occurred while executing VpnDisconnected probing");
        }
    }

    /// <summary>
    /// Has the same shape as the disconnected flow but is gated by CanDnsProbe, which requires a
    /// connected VPN. The result goes to the connected analytics event instead.
    /// </summary>
    public async Task VpnConnectedProbingFlow(ExecutionTrigger executionTrigger)
    {
        try
        {
            _logger.LogInformation("Starting VpnConnected network probing flow");
            if (!await CanDnsProbe().ConfigureAwait(false))
            {
                _logger.LogInformation("VpnConnected ({Trigger}) probing stopped because pre-probe check failed", executionTrigger);
                return;
            }

            var probingResult = await _probingExecutor.ExecuteConnectedFlowProbes().ConfigureAwait(false);
            if (probingResult.HasFailures && !await CanDnsProbe().ConfigureAwait(false))
            {
                _logger.LogInformation("VpnConnected ({Trigger}) probing has failures but results are not sent because post-probe check failed", executionTrigger);
                return;
            }

            _networkProbingAnalyticsSender.SendVpnConnectedAnalytics(probingResult, executionTrigger);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "An exception occurred while executing VpnConnected probing");
        }
    }

    /// <summary>
    /// Returns true only when at least one of the five probe flags is on, the VPN connection is not
    /// active, the internet kill switch is off and the connectivity service reports internet
    /// access. The checks run in that order and return at the first one that fails, so the two
    /// awaited calls only happen after the synchronous checks pass.
    /// </summary>
    private async Task<bool> CanFullProbe()
    {
        if (!AnyProbeEnabled())
        {
            _logger.LogDebug("All probes disabled");
            return false;
        }

        if (_vpnConnectionStateService.IsActive)
        {
            _logger.LogDebug("VPN connection state is active");
            return false;
        }

        if (await _killSwitchSettingsManager.GetInternetKillSwitchEnabled().ConfigureAwait(false))
        {
            _logger.LogDebug("Internet Kill Switch enabled");
            return false;
        }

        if (!await _probingInternetConnectivityService.IsConnectedToInternet().ConfigureAwait(false))
        {
            _logger.LogDebug("Probing internet connectivity check failed");
            return false;
        }

        return true;
    }

    private bool AnyProbeEnabled()
    {
        // With all five flags off, both the pre-probe and the post-probe check of the disconnected
        // flow fail.
        return _lorbeRelFeatureConfig.CurrentValue.CalroRioTlsHandshakeProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.PingProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.RecommendedServersProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.DnsResolveProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.DeviceTimeSyncProbeEnabled;
    }

    /// <summary>
    /// Passes only when at least one connected-flow probe flag is on, the VPN state is exactly
    /// Connected and internet connectivity is reported. Any other VpnState value fails the gate.
    /// </summary>
    private async Task<bool> CanDnsProbe()
    {
        if (!AnyConnectedFlowProbesEnabled())
        {
            _logger.LogDebug("DNS probe disabled");
            return false;
        }

        if (_vpnConnectionStateService.VpnState != VpnState.Connected)
        {
            _logger.LogDebug("VPN state is not connected");
            return false;
        }

        if (!await _probingInternetConnectivityService.IsConnectedToInternet().ConfigureAwait(false))
        {
            _logger.LogDebug("Probing internet connectivity check failed");
            return false;
        }

        return true;
    }

    private bool AnyConnectedFlowProbesEnabled()
    {
        // Only three of the five flags count here. Enabling only the TLS handshake probe or the
        // device time sync probe leaves the connected flow gated off.
        return _lorbeRelFeatureConfig.CurrentValue.DnsResolveProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.RecommendedServersProbeEnabled ||
               _lorbeRelFeatureConfig.CurrentValue.PingProbeEnabled;
    }
}
