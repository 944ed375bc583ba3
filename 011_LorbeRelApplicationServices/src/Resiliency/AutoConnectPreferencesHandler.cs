/*
 * Starts auto-connecting and the unsecured Wi-Fi prompt once a user is logged in and the service
 * is usable, reacting to service status, user and network changes. OnServiceStatusChanged and
 * OnUserChanged both go through ConnectIfAnyAutoConnectIsEnabled and share one flag, so the
 * attempt runs once per ready period. A status other than AllChannelsReady stops auto-connecting
 * and clears the flag, and a logout clears it too. Network changes ignore the flag and only show
 * the Wi-Fi prompt when a Wi-Fi network comes up while the VPN is disconnected.
 */
using LorbeRel.Core.Interfaces.AutoConnect;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.Services.WiFi;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using Melranex.WiFiSec;
using Melranex.WiFiSec.EventArgs;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Contracts.Models;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.CurrentNetwork;
using IAutoConnectPreferencesHandler = LorbeRel.Application.Services.AutoConnect.IAutoConnectPreferencesHandler;

namespace LorbeRel.Application.Services.Resiliency
{
    public class AutoConnectPreferencesHandler : IAutoConnectPreferencesHandler
    {
        private readonly ILogger _log;

        private readonly IAutoConnector _autoConnector;
        private readonly ICurrentUser _currentUser;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        private readonly IWifiSecManager _wifiSecManager;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;

        /// <summary>
        /// True once an auto-connect attempt has run for a logged-in user; it holds back further
        /// attempts until the service leaves AllChannelsReady or the user logs out.
        /// </summary>
        private bool _preferencesSendToServer;

        public AutoConnectPreferencesHandler(
            IAutoConnector autoConnector,
            ICurrentUser currentUser,
            IServiceHealthChecker serviceHealthChecker,
            IWifiSecManager wifiSecManager,
            IVpnConnectionService vpnConnectionService,
            INetworkScanner networkScanner,
            IVpnConnectionStateService vpnConnectionStateService,
            ILogger<AutoConnectPreferencesHandler> log)
        {
            _autoConnector = autoConnector;
            _currentUser = currentUser;
            _serviceHealthChecker = serviceHealthChecker;
            _wifiSecManager = wifiSecManager;
            _vpnConnectionService = vpnConnectionService;
            _vpnConnectionStateService = vpnConnectionStateService;
            _log = log;

            // The subscription is made here for the handler's whole lifetime, so NetworkChanged
            // runs without any call from outside.
            networkScanner.NetworkChanged += NetworkChanged;
        }

        public async Task<bool> ConnectIfAnyAutoConnectIsEnabled()
        {
            // Returns false without doing anything when no user is logged in, so callers leave
            // their flag unset and try again on the next event.
            if (_currentUser.User.IsLoggedIn())
            {
                await InitiateAutoConnecting();
                return true;
            }
            return false;
        }

        private async Task InitiateAutoConnecting()
        {
            await _autoConnector.AutoConnectToSetTarget();

            // The Wi-Fi prompt is checked only after the auto-connect call returns, and only when
            // the service reports ready and the VPN is still disconnected.
            if (_serviceHealthChecker.IsServiceReady &&
                (await _vpnConnectionService.GetConnectionStatus()).State == VpnState.Disconnected)
            {
                await _wifiSecManager.ShowWifiSecNotificationIfWifiIsUnsecure();
            }
        }

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
        {
            _log.LogInformation("Service status changed. Checking if can connect...");

            // Needs IsServiceConfigured as well as AllChannelsReady, so a ready status that
            // arrives before the settings were sent does not start an attempt.
            if (e.Status == ServiceStatus.AllChannelsReady && !_preferencesSendToServer && _serviceHealthChecker.IsServiceConfigured)
            {
                _preferencesSendToServer = await ConnectIfAnyAutoConnectIsEnabled();
            }
            else if (e.Status != ServiceStatus.AllChannelsReady)
            {
                _autoConnector.StopAutoConnecting();
                _preferencesSendToServer = false;
            }

            _log.LogInformation("Service status changed. Finished");
        }

        private void NetworkChanged(object? sender, NetworkChangedEventArgs args)
        {
            if (args.NetworkState != NetworkState.Up || args.NetworkType != NetworkType.WiFi)
            {
                return;
            }

            if (_vpnConnectionStateService.VpnState == VpnState.Disconnected)
            {
                // Not awaited because the event handler is synchronous; the task is passed to
                // SafeIgnore with the logger instead of reaching the raiser of the event.
                _wifiSecManager.ShowWifiSecNotificationIfWifiIsUnsecure().SafeIgnore(_log);
            }
        }

        public async Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct)
        {
            _log.LogInformation("User changed. Checking if can connect...");

            // Unlike the status path, this uses the isServiceReady value from the caller instead
            // of reading the health checker.
            if (!_preferencesSendToServer & isServiceReady)
            {
                _preferencesSendToServer = await ConnectIfAnyAutoConnectIsEnabled();
            }

            // A logout resets the flag even if an attempt just ran, so the next login with the
            // service ready triggers auto-connect again.
            if (!_currentUser.User.IsLoggedIn())
            {
                _preferencesSendToServer = false;
            }

            _log.LogInformation("User changed. Finished");
        }
    }
}
