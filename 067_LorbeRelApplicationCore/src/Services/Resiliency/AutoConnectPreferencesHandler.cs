/*
 * Drives automatic VPN connection and Wi-Fi security prompts from five triggers: app startup,
 * service status changes, user changes, Wi-Fi connect events and UI connection state changes. The
 * startup, status and user paths all lead into ConnectIfAnyAutoConnectIsEnabled, which proceeds
 * only for a logged-in user and hands off to the auto connector. The shared
 * _preferencesSendToServer flag records that this hand-off already happened while the service was
 * up. Repeated Ready notifications or user changes therefore do not repeat it, and any non-Ready
 * status clears the flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Interfaces.WifiSec;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using Melranex.WiFiSec;
using Melranex.WiFiSec.EventArgs;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency;

public class AutoConnectPreferencesHandler : IAutoConnectPreferencesHandler, IEventHandler<UiConnectionStateChanged>
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IAutoConnector _autoConnector;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly CurrentUser _currentUser;
    private readonly IUiVpnConnection _uiVpnConnection;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IWifiSecManager _wifiSecManager;
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IVpnConnectionService _vpnConnectionService;

    /// <summary>
    /// Set only from the result of ConnectIfAnyAutoConnectIsEnabled. A logged-out user leaves it
    /// false, so a later user change or Ready status tries again.
    /// </summary>
    private bool _preferencesSendToServer;

    public AutoConnectPreferencesHandler(
        IAutoConnector autoConnector,
        IAutoConnectPersistedSettings autoConnectSettings,
        CurrentUser currentUser,
        IUiVpnConnection uiVpnConnection,
        IWiFiMonitor wiFiMonitor,
        IServiceHealthChecker serviceHealthChecker,
        IWifiSecManager wifiSecManager,
        IAffiliatesRepository affiliatesRepository,
        IVpnConnectionService vpnConnectionService)
    {
        _autoConnector = autoConnector;
        _autoConnectSettings = autoConnectSettings;
        _currentUser = currentUser;
        _uiVpnConnection = uiVpnConnection;
        _serviceHealthChecker = serviceHealthChecker;
        _wifiSecManager = wifiSecManager;
        _affiliatesRepository = affiliatesRepository;
        _vpnConnectionService = vpnConnectionService;
        // Handler errors are not awaited by the event source, since the subscription is an async
        // lambda, so they are caught and logged here.
        wiFiMonitor.Connected += async (s, e) =>
        {
            try
            {
                await OnWifiConnected(s, e);
            }
            catch (Exception ex)
            {
                _log.Error("Handling Wi-Fi connected event failed", ex);
            }
        };
    }

    public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
    {
        // Shows the Wi-Fi security notice only when the UI reports a finished connection and Wi-Fi
        // security is enabled. Every other state is ignored.
        if (notification.State.State == VpnState.Connected && _affiliatesRepository.IsWifiSecEnabled)
        {
            _wifiSecManager.ShowWifisecIsOnNotification();
        }

        await Task.CompletedTask;
    }

    public async Task OnAfterStartup()
    {
        // Startup hands off only when the service is both Ready and configured. Otherwise a later
        // Ready notification or user change does it.
        if (_serviceHealthChecker.IsServiceReady)
        {
            _preferencesSendToServer = await ConnectIfAnyAutoConnectIsEnabled();
        }
    }

    public async Task<bool> ConnectIfAnyAutoConnectIsEnabled()
    {

        // The returned value reflects only this login check, not whether a connection was made.
        // For a logged-out user nothing is started and false is returned.
        if (_currentUser.User().IsLoggedIn())
        {
            InitiateAutoConnecting();
            return await Task.FromResult(true);
        }

        return await Task.FromResult(false);
    }

    private async Task InitiateAutoConnecting()
    {
        // Set-target auto-connect runs first. The branch below is reached only if the service is
        // ready and the VPN is still disconnected afterwards. Example: with startup connect
        // disabled and Wi-Fi security off, a disconnected VPN leads to the unsecure Wi-Fi check.
        await _autoConnector.AutoConnectToSetTarget();

        if (_serviceHealthChecker.IsServiceReady
            && (await _vpnConnectionService.GetConnectionStatus()).State == VpnState.Disconnected)
        {
            if (_autoConnectSettings.IsAutoConnectOnStartupEnabled())
            {
                await _autoConnector.ConnectToSetTarget();
            }
            else if (!_affiliatesRepository.IsWifiSecEnabled)
            {
                await _wifiSecManager.ShowWifiSecNotificationIfWifiIsUnsecure();
            }
        }
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
    {
        // Requires IsServiceConfigured as well as Ready. Any non-Ready status resets the flag, so
        // the next Ready period hands off again.
        if (e.Status == ServiceStatus.Ready && !_preferencesSendToServer && _serviceHealthChecker.IsServiceConfigured)
        {
            _preferencesSendToServer = await ConnectIfAnyAutoConnectIsEnabled();
        }
        else if (e.Status != ServiceStatus.Ready)
        {
            _preferencesSendToServer = false;
        }
    }

    private async Task OnWifiConnected(object sender, ConnectedEventArgs args)
    {
        // Reads the state from the UI connection model rather than the VPN service. It prompts
        // only while disconnected and while Wi-Fi security is not enabled.
        if ((await _uiVpnConnection.State()).State == VpnState.Disconnected && !_affiliatesRepository.IsWifiSecEnabled)
        {
            await _wifiSecManager.ShowWifiSecNotificationIfWifiIsUnsecure();
        }
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        _log.Debug("User changed. Checking if can connect...");
        if (!_preferencesSendToServer && _serviceHealthChecker.IsServiceConfigured)
        {
            _preferencesSendToServer = await ConnectIfAnyAutoConnectIsEnabled();
        }
    }

    public int Weight => 1;
}
