/*
 * Keeps the VPN connection in step with whether the current Wi-Fi network is trusted. The
 * constructor subscribes to trusted-list additions and removals, Wi-Fi connect and disconnect, and
 * auto-connect type changes. Each of these leads to either disconnecting on a trusted network or
 * starting the periodic auto-connect task on an untrusted one. Both outcomes happen only while the
 * Wi-Fi observer reports the network as auto-connectable. Several of these calls are handed to the
 * dispatcher instead of being run directly.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnect;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.WiFI;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Interfaces.Settings;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.TrustedWifi
{
    public class TrustedWifiConnectionsService : ITrustedWifiConnectionsService
    {
        public IAutoConnector AutoConnector { get; }
        public IAutoDisconnector AutoDisconnector { get; }
        public IAutoConnectOnUntrustedWifiMessageBoxes AutoConnectOnUntrustedWifiMessageBoxes { get; }

        public ITrustedWifiManager TrustedWifiManager { get; }
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IDispatcher _dispatcher;
        private readonly IWiFiObserver _wiFiObserver;
        private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;

        public TrustedWifiConnectionsService(
            IAutoConnector autoConnector,
            IAutoDisconnector autoDisconnector,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            ITrustedWifiManager trustedWifiManager,
            IDispatcher dispatcher,
            IWiFiObserver wiFiObserver,
            IAutoConnectPersistedSettings autoConnectPersistedSettings)
        {
            AutoConnector = autoConnector;
            AutoDisconnector = autoDisconnector;
            AutoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            TrustedWifiManager = trustedWifiManager;
            _dispatcher = dispatcher;
            _wiFiObserver = wiFiObserver;
            _autoConnectPersistedSettings = autoConnectPersistedSettings;

            TrustedWifiManager.TrustedWifiAdded += OnTrustedWifiAdded;
            TrustedWifiManager.TrustedWifiRemoved += OnTrustedWifiRemoved;
            _wiFiObserver.Connected += async (s, e) => await OnConnected();
            // Losing Wi-Fi only stops the periodic auto-connect task; it does not disconnect or
            // start a new connection.
            _wiFiObserver.Disconnected += (s, e) => AutoConnector.StopAutoConnectPeriodicTask();
            AutoConnector.AutoConnectTypeChanged  += async (s, e) => await ConnectOrDisconnectDependingIfTrustedWifi();
        }

        /// <summary>
        /// Shared by the Wi-Fi Connected event and auto-connect type changes. It returns without
        /// action when the Wi-Fi is not auto-connectable; otherwise it makes the
        /// trusted-or-untrusted decision inside Task.Run and awaits that task.
        /// </summary>
        public async Task ConnectOrDisconnectDependingIfTrustedWifi()
        {
            bool isWifiAutoConnectable = _wiFiObserver.IsWifiAutoConnectable();
            _log.Info($"Connect or disconnect depending if trusted Wifi. Parameters: isWifiAutoConnectable: {isWifiAutoConnectable} ");

            if (isWifiAutoConnectable)
            {
                await Task.Run(async () =>
                {
                    if (_wiFiObserver.CurrentWifiProperties.IsWifiTrusted)
                    {
                        await AutoDisconnector.Disconnect();
                    }
                    else
                    {
                        AutoConnector.ResetReconnect();

                        // The async lambda goes to the dispatcher and is not awaited by this
                        // method. Its first argument depends on whether auto-connect on untrusted
                        // Wi-Fi is enabled, and false is passed as the second.
                        _dispatcher.Invoke(async () => await AutoConnector.StartAutoConnectPeriodicTask(
                            _autoConnectPersistedSettings.IsAutoConnectOnUntrustedWifiEnabled() ? "117vqml458" : "402uxtp245", false), DispatcherPriority.Normal);
                    }
                });
            }
        }

        /// <summary>
        /// Acts only when the current Wi-Fi is auto-connectable and now counts as trusted. It stops
        /// the periodic auto-connect task before it dispatches the disconnect.
        /// </summary>
        private void OnTrustedWifiAdded(object sender, System.EventArgs e)
        {
            bool isWifiAutoConnectable = _wiFiObserver.IsWifiAutoConnectable();
            _log.Info($"Added new trusted wifi. Parameters: IsWifiAutoConnectable: {isWifiAutoConnectable}, IsWifiTrusted: {_wiFiObserver.CurrentWifiProperties.IsWifiTrusted}");

            if (isWifiAutoConnectable && _wiFiObserver.CurrentWifiProperties.IsWifiTrusted)
            {
                AutoConnector.StopAutoConnectPeriodicTask();
                _dispatcher.Invoke(async () => await AutoDisconnector.Disconnect(), (int)DispatcherPriority.Normal);
            }
        }
        /// <summary>
        /// Removal matters only when the removed network equals the connected one according to
        /// object.Equals, which also treats two nulls as equal. It then restarts auto-connect with
        /// the same argument choice as ConnectOrDisconnectDependingIfTrustedWifi, but without
        /// calling ResetReconnect first.
        /// </summary>
        private void OnTrustedWifiRemoved(object sender, LorbeRel.Core.Models.Internet.Wifi wifi)
        {
            bool isWifiAutoConnectable = _wiFiObserver.IsWifiAutoConnectable();
            _log.Info($"Trusted wifi has been removed. Parameters: IsWifiAutoConnectable: {isWifiAutoConnectable}");

            if (isWifiAutoConnectable && object.Equals(wifi, TrustedWifiManager.GetConnectedWifiNetwork()))
            {
                _dispatcher.Invoke(async () => await AutoConnector.StartAutoConnectPeriodicTask(
                    _autoConnectPersistedSettings.IsAutoConnectOnUntrustedWifiEnabled() ? "117vqml458" : "402uxtp245", false), DispatcherPriority.Normal);
            }
        }

        private async Task OnConnected()
        {
            await ConnectOrDisconnectDependingIfTrustedWifi();
        }
    }
}
