/*
 * Side-panel view model behind the connect-to-fastest action. Connect checks the current VPN state
 * and an untrusted-Wi-Fi prompt, marks the current Wi-Fi as untrusted and sends click analytics.
 * It then connects either through the generic connection flow or straight to the fastest standard
 * server, depending on a feature flag. IsAutoConnectEnabled is recomputed from the auto-connect
 * resolver on activation and whenever auto-connect is disabled or Wi-Fi connects or disconnects.
 * State follows VPN state changes, so Connecting shows only for connects tagged as side-panel
 * ones.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.WiFI;
using LorbeRel.Core.Models.FeatureConfig;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelConnectToFastestViewModel : Screen
    {
        private readonly Current<IServerGroup> _standardServers;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IMessagingBus _messagingBus;
        private readonly IWiFiObserver _wiFiObserver;
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly IAutoConnectResolver _autoConnectResolver;

        public SidePanelConnectToFastestViewModel(
            Current<IServerGroup> standardServers,
            IAppSettingsManager settingsManager,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            IUiVpnConnection uiVpnConnection,
            IMessagingBus messagingBus,
            IWiFiObserver wiFiObserver,
            IFeatureConfigFacade featureConfig,
            IAutoConnectResolver autoConnectResolver)
        {
            _standardServers = standardServers;
            _settingsManager = settingsManager;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _uiVpnConnection = uiVpnConnection;
            _messagingBus = messagingBus;
            _wiFiObserver = wiFiObserver;
            _featureConfig = featureConfig;
            _autoConnectResolver = autoConnectResolver;

            // Each of these events re-reads the resolver, so IsAutoConnectEnabled reflects the
            // network at the moment of the event.
            _autoConnectOnUntrustedWifiMessageBoxes.AutoConnectDisabled += (s, e) => UpdateIsAutoConnectEnabled();
            _uiVpnConnection.StateChanged += UiVpnConnectionOnStateChanged;
            _wiFiObserver.Connected += (s, e) => UpdateIsAutoConnectEnabled();
            _wiFiObserver.Disconnected += (s, e) => UpdateIsAutoConnectEnabled();
        }

        public bool IsAutoConnectEnabled { get; set; }

        public VpnState State { get; set; }

        public async Task Connect()
        {
            // A connect already in progress makes start true, so the click is ignored. Otherwise
            // the untrusted-Wi-Fi prompt decides, and a true answer from it ends the call as well.
            var start = State.VpnStateInProgress();
            if (!start)
            {
                start = await _autoConnectOnUntrustedWifiMessageBoxes.ShowUntrustCurrentWifiMessage();
            }

            if (start)
            {
                return;
            }

            // Reached only when neither check returned true.
            _autoConnectOnUntrustedWifiMessageBoxes.UntrustCurrentWifi();

            SendAnalytics();

            // With the flag on, the query carries only the saved protocol, and the parameters set
            // the SidePanel connection type that UiVpnConnectionOnStateChanged checks. The
            // fallback path instead saves the Default intent itself after connecting.
            if (await _featureConfig.IsConnectionFlowForSidepanelEnabled())
            {
                _uiVpnConnection.Connect(new VpnServerQuery(_settingsManager.Get().VpnProtocol), new UiConnectParameters
                {
                    ConnectionIntentType = ConnectionIntentType.Default,
                    UiConnectionType = UiConnectionType.SidePanel
                });
            }
            else
            {
                _uiVpnConnection.ConnectToFastest(_standardServers.Value().Connect);
                _settingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Default);
            }
        }

        private void SendAnalytics()
        {
            _messagingBus.RaiseEvent(new UiConnectionClickNotification("133fcd545", "619rxyo309"));
            _messagingBus.RaiseEvent(new UiConnectionClickedNotification("sidepanel", "connect_to_fastest"));
        }

        /// <summary>
        /// Every change first resets State to Disconnected and notifies, and then only a side-panel
        /// Connecting state is kept. For example, Connected from any source shows as Disconnected
        /// here, so State only ever holds Disconnected or Connecting. A side-panel Connecting
        /// change therefore raises two notifications.
        /// </summary>
        private void UiVpnConnectionOnStateChanged(object sender, GroupStateChangedEventArgs e)
        {
            // Update status for every change
            State = VpnState.Disconnected;
            NotifyOfPropertyChange(() => State);
            if (e.State.ConnectionType == UiConnectionType.SidePanel && e.State.State == VpnState.Connecting)
            {
                State = e.State.State;
                NotifyOfPropertyChange(() => State);
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            UpdateIsAutoConnectEnabled();
        }

        private void UpdateIsAutoConnectEnabled()
        {
            IsAutoConnectEnabled = _autoConnectResolver.IsNetworkAutoConnectable();
            NotifyOfPropertyChange(() => IsAutoConnectEnabled);
        }
    }
}
