namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
using LorbeRel.Core.Interfaces.Startup;
{
using LorbeRel.Core.Interfaces.Startup;
    using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Interfaces.Startup;
    using System.Collections.ObjectModel;
using LorbeRel.Core.Interfaces.Startup;
    using System.Linq;
using LorbeRel.Core.Interfaces.Startup;
    using System.Threading;
using LorbeRel.Core.Interfaces.Startup;
    using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
    using System.Windows;
using LorbeRel.Core.Interfaces.Startup;
    using System.Windows.Threading;
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
    /// <summary>
using LorbeRel.Core.Interfaces.Startup;
    /// ViewModel that represents trusted wifi settings.
using LorbeRel.Core.Interfaces.Startup;
    /// </summary>
using LorbeRel.Core.Interfaces.Startup;
    public class TrustedWifiViewModel : Screen, IAfterStartup, IAppEvent, IHandle<TrustWifiChangedMessage>
using LorbeRel.Core.Interfaces.Startup;
    {
using LorbeRel.Core.Interfaces.Startup;
        private readonly ITrustedWifiManager _trustedWifiManager;
using LorbeRel.Core.Interfaces.Startup;
        private readonly IDispatcher _dispatcher;
using LorbeRel.Core.Interfaces.Startup;
        private bool _isConnectedToWifi;
using LorbeRel.Core.Interfaces.Startup;
        private string _connectedWifiSsid;
using LorbeRel.Core.Interfaces.Startup;
        private bool _isWifiAlreadyTrusted;
using LorbeRel.Core.Interfaces.Startup;
        private bool _hasTrustedWifi;
using LorbeRel.Core.Interfaces.Startup;
        private ObservableCollection<TrustedWifiListItem> _networks = new ObservableCollection<TrustedWifiListItem>();
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Initializes a new instance of the <see cref="TrustedWifiViewModel"/> class.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        /// <param name="trustedWifiManager">Provides logic behind Trusted Wi-Fi.</param>
using LorbeRel.Core.Interfaces.Startup;
        /// <param name="dispatcher">Application dispatcher.</param>
using LorbeRel.Core.Interfaces.Startup;
        public TrustedWifiViewModel(
using LorbeRel.Core.Interfaces.Startup;
            ITrustedWifiManager trustedWifiManager,
using LorbeRel.Core.Interfaces.Startup;
            IDispatcher dispatcher)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            _trustedWifiManager = trustedWifiManager;
using LorbeRel.Core.Interfaces.Startup;
            _dispatcher = dispatcher;
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Gets or sets a value indicating whether connected to any wifi network.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public bool IsConnectedToWifi
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            get => _isConnectedToWifi;
using LorbeRel.Core.Interfaces.Startup;
            set => Set(ref _isConnectedToWifi, value);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Gets or sets the connected Wi-Fi SSID.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public string ConnectedWifiSsid
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            get => _connectedWifiSsid;
using LorbeRel.Core.Interfaces.Startup;
            set => Set(ref _connectedWifiSsid, value);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Gets or sets a value indicating whether the Wi-Fi is already trusted.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public bool IsWifiAlreadyTrusted
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            get => _isWifiAlreadyTrusted;
using LorbeRel.Core.Interfaces.Startup;
            set => Set(ref _isWifiAlreadyTrusted, value);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Gets or sets a value indicating whether has any trusted wifi.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public bool HasTrustedWifi
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            get => _hasTrustedWifi;
using LorbeRel.Core.Interfaces.Startup;
            set => Set(ref _hasTrustedWifi, value);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Gets or sets list of trusted wifi networks.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public ObservableCollection<TrustedWifiListItem> Networks
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            get => _networks;
using LorbeRel.Core.Interfaces.Startup;
            set => Set(ref _networks, value);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <inheritdoc/>
using LorbeRel.Core.Interfaces.Startup;
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            await base.OnActivateAsync(cancellationToken);
using LorbeRel.Core.Interfaces.Startup;
            PopulateNetworkList();
using LorbeRel.Core.Interfaces.Startup;
            IsWifiAlreadyTrusted = CheckIfWifiIsAlreadyTrusted();
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Untrusts the wifi with specified ssid.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        /// <param name="ssid">Network ssid.</param>
using LorbeRel.Core.Interfaces.Startup;
        public void UntrustWifi(string ssid)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            _trustedWifiManager.SendRemoveAnalytic(true);
using LorbeRel.Core.Interfaces.Startup;
            RemoveTrustedWifi(ssid);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Trusts the current wifi.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public void TrustCurrentWifi()
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            // The list item is added before the manager call, so the UI updates even if persisting
using LorbeRel.Core.Interfaces.Startup;
            // the network takes time.
using LorbeRel.Core.Interfaces.Startup;
            Networks.Add(CreateNetworkListItem(ConnectedWifiSsid));
using LorbeRel.Core.Interfaces.Startup;
            IsWifiAlreadyTrusted = true;
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
            // The collection raises its own change events; this extra notification refreshes
using LorbeRel.Core.Interfaces.Startup;
            // bindings to the Networks property itself.
using LorbeRel.Core.Interfaces.Startup;
            NotifyOfPropertyChange(nameof(Networks));
using LorbeRel.Core.Interfaces.Startup;
            HasTrustedWifi = Networks.Any();
using LorbeRel.Core.Interfaces.Startup;
            _trustedWifiManager.TrustWifi(new Wifi(ConnectedWifiSsid));
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Untrusts the current wifi.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        public void UntrustCurrentWifi()
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            _trustedWifiManager.SendRemoveAnalytic(false);
using LorbeRel.Core.Interfaces.Startup;
            RemoveTrustedWifi(ConnectedWifiSsid);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Refreshes ui of trusted wifi settings.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        /// <param name="renewWifiState">Indicates whether to re-check the wifi state.</param>
using LorbeRel.Core.Interfaces.Startup;
        private void CheckWifiState(bool renewWifiState = true)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            if (renewWifiState)
using LorbeRel.Core.Interfaces.Startup;
            {
using LorbeRel.Core.Interfaces.Startup;
                IsConnectedToWifi = _trustedWifiManager.IsConnectedToWifi;
using LorbeRel.Core.Interfaces.Startup;
                ConnectedWifiSsid = _trustedWifiManager.GetConnectedWifiNetworkSSID();
using LorbeRel.Core.Interfaces.Startup;
            }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
            IsWifiAlreadyTrusted = CheckIfWifiIsAlreadyTrusted();
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <summary>
using LorbeRel.Core.Interfaces.Startup;
        /// Fills up network list with trusted wifi networks.
using LorbeRel.Core.Interfaces.Startup;
        /// </summary>
using LorbeRel.Core.Interfaces.Startup;
        private void PopulateNetworkList()
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            Networks.Clear();
using LorbeRel.Core.Interfaces.Startup;
            foreach (var trustedWifiModel in _trustedWifiManager.GetTrustedWifiNetworks())
using LorbeRel.Core.Interfaces.Startup;
            {
using LorbeRel.Core.Interfaces.Startup;
                Networks.Add(CreateNetworkListItem(trustedWifiModel.SSID));
using LorbeRel.Core.Interfaces.Startup;
            }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
            HasTrustedWifi = Networks.Any();
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        private void RemoveTrustedWifi(string ssid)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            // FirstOrDefault can return null for an unknown SSID;
using LorbeRel.Core.Interfaces.Startup;
            // ObservableCollection.Remove(null) then returns false without throwing.
using LorbeRel.Core.Interfaces.Startup;
            Networks.Remove(Networks.FirstOrDefault(n => n.SSID == ssid));
using LorbeRel.Core.Interfaces.Startup;
            _trustedWifiManager.UntrustWifi(new Wifi(ssid));
using LorbeRel.Core.Interfaces.Startup;
            HasTrustedWifi = Networks.Any();
using LorbeRel.Core.Interfaces.Startup;
            // The connection state is read again because the connected network may have just
using LorbeRel.Core.Interfaces.Startup;
            // stopped being trusted.
using LorbeRel.Core.Interfaces.Startup;
            CheckWifiState();
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        private TrustedWifiListItem CreateNetworkListItem(string ssid)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            var listItem = new TrustedWifiListItem(ssid);
using LorbeRel.Core.Interfaces.Startup;
            // The click handler captures the item and reads its SSID when clicked, so a later
using LorbeRel.Core.Interfaces.Startup;
            // change to SSID is honored.
using LorbeRel.Core.Interfaces.Startup;
            listItem.Button.Click += (s, e) => UntrustWifi(listItem.SSID);
using LorbeRel.Core.Interfaces.Startup;
            return listItem;
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        /// <inheritdoc/>
using LorbeRel.Core.Interfaces.Startup;
        public async Task HandleAsync(TrustWifiChangedMessage message, CancellationToken cancellationToken)
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            IsConnectedToWifi = message.IsConnectedToWifi;
using LorbeRel.Core.Interfaces.Startup;
            ConnectedWifiSsid = message.SSID;
using LorbeRel.Core.Interfaces.Startup;
            // The message already carries the connection state, so the manager is not queried
using LorbeRel.Core.Interfaces.Startup;
            // again.
using LorbeRel.Core.Interfaces.Startup;
            CheckWifiState(false);
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
            await Task.CompletedTask;
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        private bool CheckIfWifiIsAlreadyTrusted()
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            // A null or empty SSID means no network is connected, so it never counts as trusted
using LorbeRel.Core.Interfaces.Startup;
            // even if an entry has an empty SSID.
using LorbeRel.Core.Interfaces.Startup;
            return !string.IsNullOrEmpty(ConnectedWifiSsid) && Networks.Any(wifi => wifi.SSID == ConnectedWifiSsid);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;

using LorbeRel.Core.Interfaces.Startup;
        public Task OnAfterStartup()
using LorbeRel.Core.Interfaces.Startup;
        {
using LorbeRel.Core.Interfaces.Startup;
            // This runs on the dispatcher at ContextIdle priority so the startup list load waits
using LorbeRel.Core.Interfaces.Startup;
            // until the UI is idle.
using LorbeRel.Core.Interfaces.Startup;
            return _dispatcher.InvokeAsync(
using LorbeRel.Core.Interfaces.Startup;
                () =>
using LorbeRel.Core.Interfaces.Startup;
                {
using LorbeRel.Core.Interfaces.Startup;
                    PopulateNetworkList();
using LorbeRel.Core.Interfaces.Startup;
                    CheckWifiState();
using LorbeRel.Core.Interfaces.Startup;
                    return Task.CompletedTask;
using LorbeRel.Core.Interfaces.Startup;
                },
using LorbeRel.Core.Interfaces.Startup;
                DispatcherPriority.ContextIdle);
using LorbeRel.Core.Interfaces.Startup;
        }
using LorbeRel.Core.Interfaces.Startup;
    }
using LorbeRel.Core.Interfaces.Startup;
}
using LorbeRel.Core.Interfaces.Startup;
