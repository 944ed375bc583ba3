/*
 * Pushes the stored user settings to the background service when it becomes Ready, in this order:
 * service settings, kill switch, local network block, split tunneling and incoming connections. A
 * push that completes marks the service as configured on the health checker, and that is what lets
 * IsServiceReady turn true. The _preferencesSendToServer flag keeps repeated Ready notifications
 * from pushing again until a non-Ready status clears it.
 */
using LocalNetworkBlockSettingsManager = LorbeRel.Application.Services.Settings.LocalNetworkBlockSettingsManager;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Errors;
using LorbeRel.Application.Core.Services.Settings;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency;

public sealed class ServicePreferencesHandler : IAfterStartup, IOnServiceStatusChange
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly LocalNetworkBlockSettingsManager _localNetworkBlockSettingsManager;
    private readonly AllowIncomingConnectionsSettingsManager _incomingConnectionsSettingsManager;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private readonly ISplitTunnelingManager _splitTunnelingManager;

    /// <summary>
    /// Set after a push attempt in the current Ready period, even when the push failed. A failed
    /// push is therefore repeated only after the status leaves Ready and returns.
    /// </summary>
    private bool _preferencesSendToServer;

    public ServicePreferencesHandler(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        LocalNetworkBlockSettingsManager localNetworkBlockSettingsManager,
        IServiceHealthChecker serviceHealthChecker,
        ISplitTunnelingManager splitTunnelingManager,
        IServiceSettingsManager serviceSettingsManager,
        AllowIncomingConnectionsSettingsManager incomingConnectionsSettingsManager)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _localNetworkBlockSettingsManager = localNetworkBlockSettingsManager;
        _serviceHealthChecker = serviceHealthChecker;
        _splitTunnelingManager = splitTunnelingManager;
        _serviceSettingsManager = serviceSettingsManager;
        _incomingConnectionsSettingsManager = incomingConnectionsSettingsManager;
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, System.Threading.CancellationToken cancellationToken)
    {
        if (e.Status == ServiceStatus.Ready && !_preferencesSendToServer)
        {
            await SendStartupPreferences();
            _preferencesSendToServer = true;
        }
        else if (e.Status != ServiceStatus.Ready)
        {
            _preferencesSendToServer = false;
        }
    }

    public async Task OnAfterStartup()
    {
        // Uses the last polled status directly, so a service that is already Ready at startup gets
        // its settings without waiting for a status change.
        if (_serviceHealthChecker.LastServiceStatus == ServiceStatus.Ready)
        {
            await SendStartupPreferences();
            _preferencesSendToServer = true;
        }
    }

    private async Task SendStartupPreferences()
    {
        _log.Info("Sending configuration to service");
        try
        {
            // Each step is awaited in turn. If one throws a core or cancellation exception, the
            // later steps are skipped, IsServiceConfigured stays false and the exception is
            // swallowed. Other exception types propagate to the caller.
            await _serviceSettingsManager.ApplyStoredSettings();
            await _killSwitchSettingsManager.ApplyStoredSettings();
            await _localNetworkBlockSettingsManager.ApplyStoredSettings();
            await _splitTunnelingManager.ApplySettingsToService();
            await _incomingConnectionsSettingsManager.ApplyAllowIncomingConnectionBlockSettingsState();
            _serviceHealthChecker.IsServiceConfigured = true;
        }
        catch (Exception e) when (e is LorbeRelCoreException or OperationCanceledException)
        {
        }
    }
}
