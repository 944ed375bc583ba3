/*
 * Runs the last part of startup once the shell is on screen. It records startup with the uptime
 * tracker, applies the auto-start setting, brings the VPN connection status in line with the
 * service, and then starts the user data synchronizer. Execute awaits each step in that order, so
 * no step begins before the one before it finishes. A failure in the first two steps ends the
 * sequence and reaches the caller. Connection-status failures of the three caught kinds are
 * ignored, so the synchronizer still starts when the service cannot be reached.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Application;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Application.Core.Services.MeshNet;
using LorbeRel.Application.Core.Services.Resiliency;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Application.ViewModels.Shell;
using CachedServers = LorbeRel.Application.Services.Servers.CachedServers;
using AppUptimeTracker = LorbeRel.Application.Services.Application.AppUptimeTracker;
using IAutoConnectPreferencesHandler = LorbeRel.Application.Services.AutoConnect.IAutoConnectPreferencesHandler;
using MeshnetPreferencesHandler = LorbeRel.Application.Services.Meshnet.IMeshnetPreferencesHandler;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Interfaces.WiFI;
using IWiFiObserver = LorbeRel.Application.Services.WiFi.IWiFiObserver;
using WcfServiceModel = System.ServiceModel;

namespace LorbeRel.Configuration
{
    public class AppStartStrategy
    {
        private readonly ShellViewModel _shellViewModel;
        private readonly UserDataSynchronizer _userDataSynchronizer;
        private readonly IVpnConnection _vpnConnection;
        private readonly IAppStartupManager _appStartupManager;
        private readonly CachedServers _cachedServers;
        private readonly IAutoConnectPreferencesHandler _autoConnectPreferencesHandler;
        private readonly IWiFiObserver _wiFiObserver;
        private readonly AppUptimeTracker _appUptimeTracker;
        private readonly MeshnetPreferencesHandler _meshnetPreferencesHandler;

        /// <summary>
        /// The injected services are only stored here; none of them is called until Execute runs.
        /// </summary>
        public AppStartStrategy(
            ShellViewModel shellViewModel,
            CachedServers cachedServers,
            IVpnConnection vpnConnection,
            UserDataSynchronizer userDataSynchronizer,
            IAppStartupManager appStartupManager,
            IAutoConnectPreferencesHandler autoConnectPreferencesHandler,
            IWiFiObserver wiFiObserver,
            AppUptimeTracker appUptimeTracker,
            MeshnetPreferencesHandler meshnetPreferencesHandler)
        {
            _shellViewModel = shellViewModel;
            _cachedServers = cachedServers;
            _userDataSynchronizer = userDataSynchronizer;
            _appStartupManager = appStartupManager;
            _vpnConnection = vpnConnection;
            _autoConnectPreferencesHandler = autoConnectPreferencesHandler;
            _wiFiObserver = wiFiObserver;
            _appUptimeTracker = appUptimeTracker;
            _meshnetPreferencesHandler = meshnetPreferencesHandler;
        }

        /// <summary>
        /// The bootstrapper calls this once, after the root view is displayed and before the stored
        /// service settings are applied.
        /// </summary>
        public async Task Execute()
        {
            await _appUptimeTracker.OnAfterStartup();

            // Runs synchronously between the uptime step and the status sync, so the auto-start
            // setting is applied even if the sync later fails silently.
            _appStartupManager.SetAutoStartFromSettings();

            await SynchronizeConnectionStatus();

            // The stored preferences reach the service through the current ServicePreferencesHandler,
            // a service-status step, and the CyberSec hosts timer is an after-startup step.
            await AuthenticateFromStorage();
        }

        /// <summary>
        /// Nothing here is asynchronous: the synchronizer is started synchronously and an already
        /// completed task is returned, so the await in Execute does not yield.
        /// </summary>
        private Task AuthenticateFromStorage()
        {
            _userDataSynchronizer.OnAfterStartup();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only LorbeRelCoreException, OperationCanceledException and EndpointNotFoundException are
        /// swallowed, and each leaves the connection status as it was; any other exception
        /// propagates out of Execute and stops the synchronizer from starting.
        /// </summary>
        private async Task SynchronizeConnectionStatus()
        {
            try
            {
                await _vpnConnection.SynchronizeConnectionStatus();
            }
            catch (LorbeRelCoreException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (WcfServiceModel::EndpointNotFoundException)
            {
            }
        }
    }
}
