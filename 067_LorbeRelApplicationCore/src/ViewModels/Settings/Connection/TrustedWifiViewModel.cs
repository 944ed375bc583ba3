namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    using Caliburn.Micro;
    using LorbeRel.Core.Interfaces;
    using LorbeRel.Core.Interfaces.Startup;
    using LorbeRel.Core.Interfaces.TrustedWifi;
    using LorbeRel.Core.Messages.Connection;
    using LorbeRel.Core.Models.Internet;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// ViewModel that represents trusted wifi settings.
    /// </summary>
    public class TrustedWifiViewModel : Screen, IAfterStartup, IAppEvent, IHandle<TrustWifiChangedMessage>
    {
        private readonly ITrustedWifiManager _trustedWifiManager;
        private readonly IDispatcher _dispatcher;
        private bool _isConnectedToWifi;
        private string _connectedWifiSsid;
        private bool _isWifiAlreadyTrusted;
        private bool _hasTrustedWifi;
        private ObservableCollection<TrustedWifiListItem> _networks = new ObservableCollection<TrustedWifiListItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TrustedWifiViewModel"/> class.
        /// </summary>
        /// <param name="trustedWifiManager">Provides logic behind Trusted Wi-Fi.</param>
        /// <param name="dispatcher">Application dispatcher.</param>
        public TrustedWifiViewModel(
            ITrustedWifiManager trustedWifiManager,
            IDispatcher dispatcher)
        {
            _trustedWifiManager = trustedWifiManager;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Gets or sets a value indicating whether connected to any wifi network.
        /// </summary>
        public bool IsConnectedToWifi
        {
            get => _isConnectedToWifi;
            set => Set(ref _isConnectedToWifi, value);
        }

        /// <summary>
        /// Gets or sets the connected Wi-Fi SSID.
        /// </summary>
        public string ConnectedWifiSsid
        {
            get => _connectedWifiSsid;
            set => Set(ref _connectedWifiSsid, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Wi-Fi is already trusted.
        /// </summary>
        public bool IsWifiAlreadyTrusted
        {
            get => _isWifiAlreadyTrusted;
            set => Set(ref _isWifiAlreadyTrusted, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether has any trusted wifi.
        /// </summary>
        public bool HasTrustedWifi
        {
            get => _hasTrustedWifi;
            set => Set(ref _hasTrustedWifi, value);
        }

        /// <summary>
        /// Gets or sets list of trusted wifi networks.
        /// </summary>
        public ObservableCollection<TrustedWifiListItem> Networks
        {
            get => _networks;
            set => Set(ref _networks, value);
        }

        /// <inheritdoc/>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            PopulateNetworkList();
            IsWifiAlreadyTrusted = CheckIfWifiIsAlreadyTrusted();
        }

        /// <summary>
        /// Untrusts the wifi with specified ssid.
        /// </summary>
        /// <param name="ssid">Network ssid.</param>
        public void UntrustWifi(string ssid)
        {
            _trustedWifiManager.SendRemoveAnalytic(true);
            RemoveTrustedWifi(ssid);
        }

        /// <summary>
        /// Trusts the current wifi.
        /// </summary>
        public void TrustCurrentWifi()
        {
            // The list item is added before the manager call, so the UI updates even if persisting
            // the network takes time.
            Networks.Add(CreateNetworkListItem(ConnectedWifiSsid));
            IsWifiAlreadyTrusted = true;

            // The collection raises its own change events; this extra notification refreshes
            // bindings to the Networks property itself.
            NotifyOfPropertyChange(nameof(Networks));
            HasTrustedWifi = Networks.Any();
            _trustedWifiManager.TrustWifi(new Wifi(ConnectedWifiSsid));
        }

        /// <summary>
        /// Untrusts the current wifi.
        /// </summary>
        public void UntrustCurrentWifi()
        {
            _trustedWifiManager.SendRemoveAnalytic(false);
            RemoveTrustedWifi(ConnectedWifiSsid);
        }

        /// <summary>
        /// Refreshes ui of trusted wifi settings.
        /// </summary>
        /// <param name="renewWifiState">Indicates whether to re-check the wifi state.</param>
        private void CheckWifiState(bool renewWifiState = true)
        {
            if (renewWifiState)
            {
                IsConnectedToWifi = _trustedWifiManager.IsConnectedToWifi;
                ConnectedWifiSsid = _trustedWifiManager.GetConnectedWifiNetworkSSID();
            }

            IsWifiAlreadyTrusted = CheckIfWifiIsAlreadyTrusted();
        }

        /// <summary>
        /// Fills up network list with trusted wifi networks.
        /// </summary>
        private void PopulateNetworkList()
        {
            Networks.Clear();
            foreach (var trustedWifiModel in _trustedWifiManager.GetTrustedWifiNetworks())
            {
                Networks.Add(CreateNetworkListItem(trustedWifiModel.SSID));
            }

            HasTrustedWifi = Networks.Any();
        }

        private void RemoveTrustedWifi(string ssid)
        {
            // FirstOrDefault can return null for an unknown SSID;
            // ObservableCollection.Remove(null) then returns false without throwing.
            Networks.Remove(Networks.FirstOrDefault(n => n.SSID == ssid));
            _trustedWifiManager.UntrustWifi(new Wifi(ssid));
            HasTrustedWifi = Networks.Any();
            // The connection state is read again because the connected network may have just
            // stopped being trusted.
            CheckWifiState();
        }

        private TrustedWifiListItem CreateNetworkListItem(string ssid)
        {
            var listItem = new TrustedWifiListItem(ssid);
            // The click handler captures the item and reads its SSID when clicked, so a later
            // change to SSID is honored.
            listItem.Button.Click += (s, e) => UntrustWifi(listItem.SSID);
            return listItem;
        }

        /// <inheritdoc/>
        public async Task HandleAsync(TrustWifiChangedMessage message, CancellationToken cancellationToken)
        {
            IsConnectedToWifi = message.IsConnectedToWifi;
            ConnectedWifiSsid = message.SSID;
            // The message already carries the connection state, so the manager is not queried
            // again.
            CheckWifiState(false);

            await Task.CompletedTask;
        }

        private bool CheckIfWifiIsAlreadyTrusted()
        {
            // A null or empty SSID means no network is connected, so it never counts as trusted
            // even if an entry has an empty SSID.
            return !string.IsNullOrEmpty(ConnectedWifiSsid) && Networks.Any(wifi => wifi.SSID == ConnectedWifiSsid);
        }

        public Task OnAfterStartup()
        {
            // This runs on the dispatcher at ContextIdle priority so the startup list load waits
            // until the UI is idle.
            return _dispatcher.InvokeAsync(
                () =>
                {
                    PopulateNetworkList();
                    CheckWifiState();
                    return Task.CompletedTask;
                },
                DispatcherPriority.ContextIdle);
        }
    }
}
