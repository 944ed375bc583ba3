/*
 * Drives the trusted Wi-Fi settings page. It lists trusted SSIDs, tracks the connected Wi-Fi and
 * whether that SSID is already in the list, and exposes commands to trust or untrust networks and
 * to request the access needed to read Wi-Fi details. On activation it loads the list from
 * ITrustedWifiManager and then refreshes the Wi-Fi state. NetworkChanged events, TrustWifiChanged
 * messages, and each removal and access request go back through CheckWifiState so the flags stay
 * consistent. Each manager call is paired with a local list update instead of a full reload.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Models.CurrentNetwork;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.TrustedWifi;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Interfaces.Shell;
using UIKeys = LorbeRel.Resources.TranslationKeys;
using Wifi = LorbeRel.Application.Services.TrustedWifi.Wifi;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Infrastructure.AppCapabilities;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    public class TrustedWifiViewModel : Screen, IUiEventHandler<TrustWifiChanged>
    {
        /// <summary>
        /// Windows settings URI opened through the shell to show the location privacy page.
        /// </summary>
        private const string DeepLinkToLocationPrivacySettings = "ms-settings:privacy-location";
        /// <summary>
        /// User-journey event names logged when the trust and untrust commands run.
        /// </summary>
        private const string TrustWifiClicked = "TrustWifiClicked";
        private const string UntrustWifiClicked = "UntrustWifiClicked";
        private readonly ITrustedWifiManager _trustedWifiManager;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly IWiFiCapabilityFacade _wifiCapabilityFacade;
        private readonly IProcessLauncher _processLauncher;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<TrustedWifiViewModel> _logger;

        private bool _isConnectedToWifi;

        private string? _connectedWifiSsid;

        private bool _isWifiAlreadyTrusted;

        private bool _hasTrustedWifi;

        private bool _isTrustedWifiAvailable;

        private bool _canInitPopupToMakeTrustedWifiAvailable;

        /// <summary>
        /// Starts as an empty collection so the view can bind before activation;
        /// PopulateNetworkList clears and refills whichever instance is current.
        /// </summary>
        private ObservableCollection<TrustedWifiListItemViewModel> _trustedNetworks = new ObservableCollection<TrustedWifiListItemViewModel>();

        public TrustedWifiViewModel(
            ITrustedWifiManager trustedWifiManager,
            ICurrentNetwork currentNetwork,
            IWiFiCapabilityFacade wifiCapabilityFacade,
            IProcessLauncher processLauncher,
            IMessageBoxesHandler messageBoxesHandler,
            IEventFacade eventFacade,
            ICommandFactory commandFactory,
            ILogger<TrustedWifiViewModel> logger)
        {
            _trustedWifiManager = trustedWifiManager;
            _messageBoxesHandler = messageBoxesHandler;
            _eventFacade = eventFacade;
            _currentNetwork = currentNetwork;
            _wifiCapabilityFacade = wifiCapabilityFacade;
            // Each network change re-reads the connected SSID and every flag through
            // CheckWifiState.
            _currentNetwork.NetworkChanged += async (_, _) => await CheckWifiState(renewWifiState: true);
            _processLauncher = processLauncher;
            InitPopupToMakeTrustedWifiAvailableCommand =
                commandFactory.Create("InitPopupToMakeTrustedWifiAvailable", InitPopupToMakeTrustedWifiAvailable);
            ShowSettingsToMakeTrustedWifiAvailableCommand =
                commandFactory.Create("ShowSettingsToMakeTrustedWifiAvailable", ShowSettingsToMakeTrustedWifiAvailable);
            TrustCurrentWifiCommand = commandFactory.Create("TrustCurrentWifi", TrustCurrentWifi);
            UntrustCurrentWifiCommand = commandFactory.Create("UntrustCurrentWifi", UntrustCurrentWifi);
            UntrustSelectedWifiCommand =
                commandFactory.Create<TrustedWifiListItemViewModel>("RemoveTrustedWifi", RemoveTrustedWifi);

            _logger = logger;
        }

        public IAsyncRelayCommand ShowSettingsToMakeTrustedWifiAvailableCommand { get; }

        public IAsyncRelayCommand InitPopupToMakeTrustedWifiAvailableCommand { get; }

        public IAsyncRelayCommand TrustCurrentWifiCommand { get; }

        public IAsyncRelayCommand UntrustCurrentWifiCommand { get; }

        public IAsyncRelayCommand UntrustSelectedWifiCommand { get; }

        public bool IsConnectedToWifi
        {
            get => _isConnectedToWifi;
            set
            {
                if (_isConnectedToWifi == value)
                {
                    return;
                }

                _isConnectedToWifi = value;
                NotifyOfPropertyChange(nameof(IsConnectedToWifi));
            }
        }

        public string? ConnectedWifiSsid
        {
            get => _connectedWifiSsid;
            set
            {
                // Ordinal comparison, so SSIDs that differ only in case count as a change and
                // raise a notification.
                if (string.Equals(_connectedWifiSsid, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _connectedWifiSsid = value;
                NotifyOfPropertyChange(nameof(ConnectedWifiSsid));
            }
        }

        public bool IsWifiAlreadyTrusted
        {
            get => _isWifiAlreadyTrusted;
            set
            {
                if (_isWifiAlreadyTrusted == value)
                {
                    return;
                }

                _isWifiAlreadyTrusted = value;
                NotifyOfPropertyChange(nameof(IsWifiAlreadyTrusted));
            }
        }

        public bool HasTrustedWifi
        {
            get => _hasTrustedWifi;
            set
            {
                if (_hasTrustedWifi == value)
                {
                    return;
                }

                _hasTrustedWifi = value;
                NotifyOfPropertyChange(nameof(HasTrustedWifi));
            }
        }

        public bool IsTrustedWifiAvailable
        {
            get => _isTrustedWifiAvailable;
            set
            {
                if (_isTrustedWifiAvailable == value)
                {
                    return;
                }

                _isTrustedWifiAvailable = value;
                NotifyOfPropertyChange(nameof(IsTrustedWifiAvailable));
            }
        }

        public bool CanInitPopupToMakeTrustedWifiAvailable
        {
            get => _canInitPopupToMakeTrustedWifiAvailable;
            set
            {
                if (_canInitPopupToMakeTrustedWifiAvailable == value)
                {
                    return;
                }

                _canInitPopupToMakeTrustedWifiAvailable = value;
                NotifyOfPropertyChange(nameof(CanInitPopupToMakeTrustedWifiAvailable));
            }
        }

        public ObservableCollection<TrustedWifiListItemViewModel> TrustedNetworks
        {
            get => _trustedNetworks;
            set
            {
                // This is object.Equals, so only assigning a different collection instance
                // notifies; Add and Remove on the existing instance raise their own collection
                // events instead.
                if (Equals(_trustedNetworks, value))
                {
                    return;
                }

                _trustedNetworks = value;
                NotifyOfPropertyChange($"{nameof(TrustedNetworks)}");
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The list is loaded before CheckWifiState because IsWifiAlreadyTrusted is found by
            // searching TrustedNetworks for the connected SSID.
            await PopulateNetworkList();
            await CheckWifiState(renewWifiState: true);
        }

        public void UntrustWifi(string ssid)
        {
            // Public entry point by SSID that goes through the same removal path as the list
            // command.
            RemoveTrustedWifi(ssid);
        }

        private async Task InitPopupToMakeTrustedWifiAvailable(CancellationToken cancellationToken)
        {
            // The state is re-read after the access request so the availability flags reflect what
            // the user granted.
            await _wifiCapabilityFacade.RequestAccessAsync();

            await CheckWifiState(true);
        }

        public Task ShowSettingsToMakeTrustedWifiAvailable(CancellationToken cancellationToken)
        {
            // Only opens the settings page; nothing is re-checked here, so the flags change later
            // through NetworkChanged, a TrustWifiChanged message or the next activation.
            _processLauncher.ShellExecute(DeepLinkToLocationPrivacySettings, string.Empty, ShellExecuteVerb.Default);
            return Task.CompletedTask;
        }

        public async Task TrustCurrentWifi(CancellationToken cancellationToken)
        {
            // The journey event is logged on every click, even one that does nothing: a null,
            // empty or whitespace SSID returns before any dialog is shown.
            _logger.LogUserJourneyEvent(TrustWifiClicked);
            if (string.IsNullOrWhiteSpace(ConnectedWifiSsid))
            {
                return;
            }

            var wifi = new Wifi(ConnectedWifiSsid);
            if (!await ConfirmTrustingWifi())
            {
                return;
            }

            // If the manager call completes, the item is added locally instead of reloading.
            // Example: trusting "Home" with an empty list adds one item, so HasTrustedWifi and
            // IsWifiAlreadyTrusted both become true.
            await _trustedWifiManager.TrustWifi(wifi);
            TrustedNetworks.Add(CreateNetworkListItem(ConnectedWifiSsid));
            IsWifiAlreadyTrusted = true;
            HasTrustedWifi = TrustedNetworks.Count != 0;
        }

        private async Task<bool> ConfirmTrustingWifi()
        {
            // An info analytics event is published before the dialog opens, then a click event
            // with the user's answer after it closes.
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                    UIAnalyticItemType.Info, "trusted_wifi_popup", "", null),
                default);

            var userResponse = await _messageBoxesHandler.ShowYesCancelDialog(
                        UIKeys.UnsecureWarningTitle.GetEnumValue(),
                        UIKeys.UnsecureWarningContentTwo.GetEnumValue(),
                        UIKeys.ConnectionConfirmationButton.GetEnumValue(),
                        UIKeys.CancelLabel.GetEnumValue());
            // A null response is reported, logged and returned the same as Cancel; only an
            // explicit true counts as confirmation.
            var responseText = userResponse is true ? "trusted_wifi_popup_continue" : "cancel";
            _eventFacade.PublishAndForget(new UiAnalyticsNotification(
                    "trusted_wifi_popup", responseText, UIAnalyticItemType.Click),
                default);

            _logger.LogInformation("User response to 'Trust this Wi-Fi' prompt: {UserChoice}", userResponse ?? false);

            return userResponse is true;
        }

        public Task UntrustCurrentWifi(CancellationToken cancellationToken)
        {
            _logger.LogUserJourneyEvent(UntrustWifiClicked);
            // Removes whatever SSID is currently connected, using the same path as removing an
            // item from the list.
            RemoveTrustedWifi(ConnectedWifiSsid);
            return Task.CompletedTask;
        }

        private async Task CheckWifiState(bool renewWifiState = true)
        {
            // The two availability flags are always re-read from the manager. renewWifiState
            // decides whether the SSID and the connection flag also come from the manager (true)
            // or keep the values the caller already set (false, as in Handle).
            CanInitPopupToMakeTrustedWifiAvailable = await _trustedWifiManager.CanInitPopupToMakeTrustedWifiAvailable();
            IsTrustedWifiAvailable = await _trustedWifiManager.IsTrustedWifiAvailable();

            if (renewWifiState)
            {
                ConnectedWifiSsid = await _trustedWifiManager.GetConnectedWifiNetworkSSID();
                // Connected only when an SSID was returned and the current network reports Wi-Fi;
                // a blank SSID gives false even on Wi-Fi.
                IsConnectedToWifi = !string.IsNullOrWhiteSpace(ConnectedWifiSsid) && _currentNetwork.IsConnectedToWifi;
            }

            // Computed last so it compares the freshly set SSID against the list.
            IsWifiAlreadyTrusted = CheckIfWifiIsAlreadyTrusted();
        }

        private async Task PopulateNetworkList()
        {
            // Clears and refills the existing collection instead of assigning a new one, so
            // bindings stay on the same instance and no TrustedNetworks property notification is
            // needed.
            TrustedNetworks.Clear();
            var trustedWifiNetworks = await _trustedWifiManager.GetTrustedWifiNetworks();
            foreach (var wifi in trustedWifiNetworks)
            {
                TrustedNetworks.Add(CreateNetworkListItem(wifi.SSID));
            }

            HasTrustedWifi = TrustedNetworks.Count != 0;
        }

        private async Task RemoveTrustedWifi(TrustedWifiListItemViewModel? trustedWifiItem, CancellationToken _)
        {
            // A null item or one with a null or empty SSID is ignored.
            if (string.IsNullOrEmpty(trustedWifiItem?.SSID))
            {
                return;
            }

            await RemoveTrustedWifi(trustedWifiItem.SSID);
        }

        private async Task RemoveTrustedWifi(string? ssid)
        {
            // The local removal comes first. The first item with a matching SSID is removed; if
            // none matches, Remove gets null and the list is unchanged, but the manager is still
            // asked to untrust the SSID.
            TrustedNetworks.Remove(TrustedNetworks.FirstOrDefault(n => n.SSID == ssid));
            await _trustedWifiManager.UntrustWifi(new Wifi(ssid));
            HasTrustedWifi = TrustedNetworks.Count != 0;
            // A full refresh follows, so IsWifiAlreadyTrusted drops to false when the removed SSID
            // was the connected one.
            await CheckWifiState(renewWifiState: true);
        }

        private TrustedWifiListItemViewModel CreateNetworkListItem(string ssid)
        {
            return new TrustedWifiListItemViewModel(ssid);
        }

        public Task Handle(TrustWifiChanged message, CancellationToken cancellationToken)
        {
            // Takes the SSID and connection state from the message, then refreshes with
            // renewWifiState false so a manager read does not overwrite them.
            ConnectedWifiSsid = message.SSID;
            IsConnectedToWifi = !string.IsNullOrWhiteSpace(ConnectedWifiSsid) && message.IsConnectedToWifi;
            return CheckWifiState(renewWifiState: false);
        }

        /// <summary>
        /// Check if connected WiFi is already added to the Trusted list
        /// </summary>
        private bool CheckIfWifiIsAlreadyTrusted()
        {
            // Exact, case-sensitive SSID match; a null or empty connected SSID counts as not
            // trusted.
            return !string.IsNullOrEmpty(ConnectedWifiSsid) &&
                TrustedNetworks.Any(wifi => wifi.SSID == ConnectedWifiSsid);
        }
    }
}
#nullable disable
