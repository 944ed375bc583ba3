/*
 * Pushes the stored user id and protection settings to the background service when it reports
 * AllChannelsReady, then marks the service configured on the health checker. A private flag limits
 * the send to once per ready period; any other status clears it so the next AllChannelsReady sends
 * everything again.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace LorbeRel.Application.Services.Resiliency;

public sealed class ServicePreferencesHandler : IOnServiceStatusChange, IOrderedStep
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly ILocalNetworkBlockSettingsManager _localNetworkBlockSettingsManager;
    private readonly IAllowIncomingConnectionsSettingsManager _incomingConnectionsSettingsManager;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly ICurrentUser _currentUser;
    private readonly ILogger _logger;
    /// <summary>
    /// Set only after every setting was applied, and cleared by any status other than
    /// AllChannelsReady.
    /// </summary>
    private bool _preferencesSendToServer;

    public ServicePreferencesHandler(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        ILocalNetworkBlockSettingsManager localNetworkBlockSettingsManager,
        IServiceHealthChecker serviceHealthChecker,
        ISplitTunnelingManager splitTunnelingManager,
        IServiceSettingsManager serviceSettingsManager,
        IAllowIncomingConnectionsSettingsManager incomingConnectionsSettingsManager,
        ILogger<ServicePreferencesHandler> logger,
        ICurrentUser currentUser)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _localNetworkBlockSettingsManager = localNetworkBlockSettingsManager;
        _incomingConnectionsSettingsManager = incomingConnectionsSettingsManager;
        _serviceHealthChecker = serviceHealthChecker;
        _serviceSettingsManager = serviceSettingsManager;
        _splitTunnelingManager = splitTunnelingManager;
        _currentUser = currentUser;
        _logger = logger;
    }

    public int Weight => SequentialAppEventWeight.ServicePreferencesHandler;

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
    {
        if (e.Status == ServiceStatus.AllChannelsReady && !_preferencesSendToServer)
        {
            // The flag is set only after every setting was sent. A failed attempt is
            // retried on the next AllChannelsReady notification.
            await SendStartupPreferences();
        }
        else if (e.Status != ServiceStatus.AllChannelsReady)
        {
            _preferencesSendToServer = false;
        }
    }

    private async Task SendStartupPreferences()
    {
        _logger.LogInformation("Sending configuration to service");

        try
        {
            // Steps run in this order, user id first; a failure stops the remaining steps but
            // leaves the earlier ones applied, and the next attempt repeats all of them.
            await _serviceSettingsManager.SetUserId(_currentUser.User.Id);
            await _serviceSettingsManager.ApplyStoredSettings();
            await _killSwitchSettingsManager.ApplyStoredSettings();
            await _localNetworkBlockSettingsManager.ApplyStoredSettings();
            await _splitTunnelingManager.ApplySettingsToService();
            await _incomingConnectionsSettingsManager.ApplyAllowIncomingConnectionBlockSettingsState();
            // This lets IsServiceReady on the health checker become true while the status is
            // AllChannelsReady; the health checker overwrites the flag from its channel client on
            // its next published change.
            _serviceHealthChecker.IsServiceConfigured = true;
            _preferencesSendToServer = true;
            _logger.LogInformation("Service is configured");
        }
        catch (Exception ex) when (ex is LorbeRelCoreException or OperationCanceledException)
        {
            // Only core and cancellation errors are logged and swallowed here, leaving the flag
            // unset; any other exception propagates out of OnServiceStatusChanged.
            _logger.LogError(ex, "Failed to send configuration to service");
        }
    }
}
