/*
 * Shows the trusted Wi-Fi networks for auto-connect and tracks whether the device is on Wi-Fi,
 * which SSID it is on, and whether that SSID is trusted. Networks mirrors the trusted list from
 * ITrustedWifiManager, loaded on activation. Wi-Fi connect and disconnect events recheck the
 * current network. Each trust or untrust action first raises an
 * AutoConnectSettingsChangedNotification, then updates both the local list and the manager.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.WiFI;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Notifications.Settings;
using Caliburn.Micro;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class TrustedWifiBoxViewModel : Screen
    {
        private readonly ITrustedWifiManager _trustedWifiManager;
        private readonly IMessagingBus _messagingBus;

        private bool _isConnectedToWifi;
        private string _connectedWifiSsid;
        private bool _isWifiAlreadyTrusted;

        public BindableCollection<Wifi> Networks { get; } = new BindableCollection<Wifi>();

        public bool IsConnectedToWifi
        {
            get => _isConnectedToWifi;
            set => Set(ref _isConnectedToWifi, value);
        }

        public string ConnectedWifiSsid
        {
            get => _connectedWifiSsid;
            set => Set(ref _connectedWifiSsid, value);
        }

        public bool IsWifiAlreadyTrusted
        {
            get => _isWifiAlreadyTrusted;
            set => Set(ref _isWifiAlreadyTrusted, value);
        }

        public TrustedWifiBoxViewModel(
            ITrustedWifiManager trustedWifiManager,
            IMessagingBus messagingBus,
            IWiFiObserver wiFiObserver)
        {
            _trustedWifiManager = trustedWifiManager;
            _messagingBus = messagingBus;

            // Both events rerun CheckWifi, so joining or leaving a network refreshes all three
            // state properties.
            wiFiObserver.Connected += (s, e) => CheckWifi();
            wiFiObserver.Disconnected += (s, e) => CheckWifi();

            // Networks is still empty at this point, so IsWifiAlreadyTrusted starts false until
            // OnActivateAsync loads the list and checks again.
            CheckWifi();
        }

        public void UntrustWifi(string ssid)
        {
            _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("707sofn867"));
            RemoveTrustedWifi(ssid);
        }

        /// <summary>
        /// The local list and the flag change first, so the view shows the network as trusted right
        /// away. The manager is told afterwards.
        /// </summary>
        public void TrustCurrentWifi()
        {
            _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("795alje630"));
            Networks.Add(new Wifi(ConnectedWifiSsid));
            IsWifiAlreadyTrusted = true;
            NotifyOfPropertyChange(nameof(Networks));
            _trustedWifiManager.TrustWifi(new Wifi(ConnectedWifiSsid));
        }

        public void UntrustCurrentWifi()
        {
            _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("188tkcf482"));
            RemoveTrustedWifi(ConnectedWifiSsid);
        }

        private void CheckWifi()
        {
            IsConnectedToWifi = _trustedWifiManager.IsConnectedToWifi;
            ConnectedWifiSsid = _trustedWifiManager.GetConnectedWifiNetworkSSID();
            // Trusted only when the SSID is non-empty and exactly matches an SSID in Networks.
            IsWifiAlreadyTrusted = !string.IsNullOrEmpty(ConnectedWifiSsid) &&
                Networks.Any(wifi => wifi.SSID == ConnectedWifiSsid);
        }

        private void PopulateNetworkList()
        {
            Networks.Update(_trustedWifiManager.GetTrustedWifiNetworks());
        }

        private void RemoveTrustedWifi(string ssid)
        {
            // When no entry matches, FirstOrDefault gives the default value and nothing is
            // removed. The manager is still told to untrust the SSID, and the state is then
            // checked again.
            Networks.Remove(Networks.FirstOrDefault(n => n.SSID == ssid));
            _trustedWifiManager.UntrustWifi(new Wifi(ssid));
            CheckWifi();
        }

        /// <summary>
        /// Runs the base activation, reloads the trusted list from the manager, then recomputes the
        /// trusted flag against that fresh list.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            PopulateNetworkList();
            IsWifiAlreadyTrusted = !string.IsNullOrEmpty(ConnectedWifiSsid) &&
                Networks.Any(wifi => wifi.SSID == ConnectedWifiSsid);
        }
    }
}
