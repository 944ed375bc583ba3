/*
 * Chooses which status box the status area shows and keeps its ISP tooltip current.
 * Connection-state notifications and network changes both run the current state through
 * SelectView, which builds or reuses a box, and SetActiveItemAsync activates and publishes it.
 * Both paths do nothing unless the current user has an active VPN subscription. The last regular
 * connected box is kept so that later disconnected states can see whether disconnect or pause was
 * pressed, and _tooltipInformation holds the latest ISP text handed to new boxes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Meshnet;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    [SuppressMessage("ReSharper", "PublicConstructorInNonPublicClass",
        Justification = "Internal constructor should be avoided from calling outside of assembly.")]
    [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Use CA notation.")]
    public class VpnStatesStatusViewModel : Screen, IEventHandler<UiConnectionStateChanged>
    {
        public VpnStatesStatusViewModel(IUiVpnConnection uiVpnConnection, DisconnectedStatusViewModel disconnectedStatusViewModel, PausedStatusViewModel pausedStatusViewModel, CurrentUser currentUser, IMessagingBus messagingBus, IEventFacade eventFacade, ITrustedWifiManager trustedWifiManager, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes, IIspInformationProvider ispInformationProvider, IFeatureConfigFacade featureConfigFacade, ICurrentNetwork currentNetwork, IAutoConnectResolver autoConnectResolver,IAutoConnector autoConnector)
        {
            _uiVpnConnection = uiVpnConnection;
            _disconnectedStatusViewModel = disconnectedStatusViewModel;
            _pausedStatusViewModel = pausedStatusViewModel;
            _currentUser = currentUser;
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _trustedWifiManager = trustedWifiManager;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _ispInformationProvider = ispInformationProvider;
            _featureConfigFacade = featureConfigFacade;
            _currentNetwork = currentNetwork;
            _autoConnectResolver = autoConnectResolver;
            _autoConnector = autoConnector;
            // Every network change re-evaluates the box against the current connection state.
            _currentNetwork.NetworkChanged += async (s, e) => { await NetworkChanged(); };
        }

        public ITooltippable ActiveItem => _activeItem;

        private bool? IsConnectingPossible
        {
            // Null when there is no user, and callers test == true, so null counts the same as no
            // subscription.
            get { return _currentUser?.User()?.IsVpnSubscriptionActive(); }
        }

        public async Task SetActiveItemAsync(ITooltippable item)
        {
            // The new item is activated before it becomes ActiveItem.
            if (item is IActivate activable)
            {
                await activable.ActivateAsync();
            }

            // A null item falls back to the disconnected box. The explicit property name raises
            // change notification for ActiveItem, whose backing field is set here.
            Set(ref _activeItem, item ?? _disconnectedStatusViewModel, nameof(ActiveItem));

            await this.ActivateAsync();
        }

        public void UpdateIp(IpInsightsInformation ipInsightsInformation)
        {
            _tooltipInformation =
                new IspTooltipInformation(GetParsedIspInformation(ipInsightsInformation), true, true);
            SetStatusBoxTooltip();
        }

        public void UpdateIpFailed()
        {
            _tooltipInformation = new IspTooltipInformation(Translations.CantLoadIspInfo, true, false);
            SetStatusBoxTooltip();
        }

        /// <summary>
        /// With no active item yet, the value stays only in the field and reaches the next box that
        /// SelectView builds.
        /// </summary>
        private void SetStatusBoxTooltip()
        {
            if (ActiveItem != null)
            {
                ActiveItem.TooltipInformation = _tooltipInformation;
            }
        }

        public async Task<ITooltippable> GetCurrentStatusBox()
        {
            UiConnectionState state = await _uiVpnConnection.State();
            return await SelectView(state);
        }

        public async Task Handle(UiConnectionStateChanged notification, CancellationToken cancellationToken)
        {
            if (IsConnectingPossible == true)
            {
                ITooltippable item = await SelectView(notification.State);
                await SetActiveItemAsync(item);
                // The new box was built with the previous tooltip. The field is reset to loading
                // afterwards, so only boxes created later start from the loading text.
                _tooltipInformation = new IspTooltipInformation(Translations.IpsInsightsLoading, false, false);
            }
        }

        private async Task NetworkChanged()
        {
            if (IsConnectingPossible == true)
            {
                UiConnectionState state = await _uiVpnConnection.State();
                ITooltippable item = await SelectView(state);
                await SetActiveItemAsync(item);
            }
        }

        /// <summary>
        /// Finding-server, connecting and connected states map straight to their boxes, and
        /// Disconnecting returns the box already showing.
        /// </summary>
        private async Task<ITooltippable> SelectView(UiConnectionState state)
        {
            switch (state.State)
            {
                case VpnState.FindingServer:
                    return FindingServerStatusView();
                case VpnState.Connected:
                    return await ConnectedStatusView(state);
                case VpnState.Connecting:
                    return ConnectingStatusView(state);
                case VpnState.Disconnecting:
                    return _activeItem;
                default:
                    // Every other state, Disconnected included, goes through these checks in order
                    // and the first match wins. A deprecated app shows the disconnected box.
                    if(await _featureConfigFacade.IsAppDeprecated())
                    {
                        return _disconnectedStatusViewModel;
                    }
#pragma warning disable CC1068
                    // Matches only after disconnect was pressed on the stored connected box, on a
                    // network not eligible for auto-connect, with state Disconnected. The flag is
                    // cleared, so this matches once per press.
                    if (_connectedStatusViewModel != null && _connectedStatusViewModel.DisconnectPressed
                        && !await _autoConnectResolver.IsNetworkAutoConnectable() && state.State == VpnState.Disconnected)
#pragma warning restore CC1068
                    {
                        _connectedStatusViewModel.DisconnectPressed = false;
                        return AskFeedbackStatusView(state);
                    }

                    // On an auto-connectable trusted Wi-Fi network, a pause pressed earlier is
                    // undone by resuming and publishing AbortSnoozeMessage, and then a new trusted
                    // Wi-Fi box is shown.
                    if (await _autoConnectResolver.IsNetworkAutoConnectable() && await _trustedWifiManager.IsConnectedToTrustedWifi())
                    {
                        if (_connectedStatusViewModel != null && _connectedStatusViewModel.PausePressed)
                        {
                            _uiVpnConnection.Resume();
                            _eventFacade?.PublishOnUIThreadAsync(new AbortSnoozeMessage());
                        }

                        return new TrustedWifiStatusViewModel(_featureConfigFacade, _ispInformationProvider, _trustedWifiManager, _eventFacade);
                    }

                    // Shows the paused box when pause was pressed on the stored box, or when
                    // auto-connecting is paused on an auto-connectable network. With
                    // AutoConnectingPaused on a non-auto-connectable network and no pause pressed,
                    // the next check shows the disconnected box.
                    if ((_connectedStatusViewModel != null && _connectedStatusViewModel.PausePressed) ||
                        (_autoConnector.AutoConnectingPaused && await _autoConnectResolver.IsNetworkAutoConnectable()))
                    {
                        return PausedStatusView();
                    }

                    if (!await _autoConnectResolver.IsNetworkAutoConnectable())
                    {
                        return _disconnectedStatusViewModel;
                    }

                    // Remaining case: auto-connectable, not trusted Wi-Fi, not paused. It gets a
                    // connected box with no server description and autoConnectEnabled true, which
                    // is not stored in _connectedStatusViewModel.
                    return new ConnectedStatusViewModel(_uiVpnConnection, null, _tooltipInformation, _messagingBus,
                        _eventFacade, _autoConnectResolver, _autoConnectOnUntrustedWifiMessageBoxes, _trustedWifiManager, _featureConfigFacade, autoConnectEnabled: true);
            }
        }

        private ITooltippable FindingServerStatusView()
        {
            return new ConnectingStatusViewModel(_uiVpnConnection, null, explicitServer: true, _messagingBus,
                _featureConfigFacade, _autoConnectOnUntrustedWifiMessageBoxes);
        }

        private async Task<ITooltippable> ConnectedStatusView(UiConnectionState state)
        {
            // The earlier connected box is disposed on every Connected state, exit-node
            // connections included.
            _connectedStatusViewModel?.Dispose();
            bool isAutoConnected = await _autoConnectResolver.IsNetworkAutoConnectable();
            // Exit-node connections get a Meshnet box that is not stored in
            // _connectedStatusViewModel, so SelectView's disconnect and pause checks never read
            // it.
            if (state.ServerDescription.ServerConnectRelatedInfo.IsExitNode)
            {
                return new MeshnetConnectedStatusViewModel(_tooltipInformation, _messagingBus, _featureConfigFacade,
                    _uiVpnConnection, _eventFacade, state.ServerDescription.ServerConnectRelatedInfo.Name,
                    _ispInformationProvider);
            }

            // Stored so that later disconnected states can read its DisconnectPressed,
            // PausePressed and PauseDuration.
            _connectedStatusViewModel = new ConnectedStatusViewModel(_uiVpnConnection, state.ServerDescription,
                _tooltipInformation,
                _messagingBus, _eventFacade, _autoConnectResolver, _autoConnectOnUntrustedWifiMessageBoxes,
                _trustedWifiManager, _featureConfigFacade, autoConnectEnabled: isAutoConnected);
            return _connectedStatusViewModel;
        }

        private ITooltippable ConnectingStatusView(UiConnectionState state)
        {
            if (state.ServerDescription.ServerConnectRelatedInfo.IsExitNode)
            {
                return new MeshnetConnectingStatusViewModel(_uiVpnConnection,
                    state.ServerDescription.ServerConnectRelatedInfo.Name, _messagingBus,
                    _featureConfigFacade, _autoConnectOnUntrustedWifiMessageBoxes);
            }

            return new ConnectingStatusViewModel(_uiVpnConnection, state.ServerDescription, explicitServer: true,
                _messagingBus, _featureConfigFacade, _autoConnectOnUntrustedWifiMessageBoxes);
        }

        private ITooltippable AskFeedbackStatusView(UiConnectionState state)
        {
            return _disconnectedStatusViewModel;
        }

        private ITooltippable PausedStatusView()
        {
            // The duration is worked out only while it is zero, so a value already set on the
            // shared paused box is kept. Auto-connect pauses use the auto-connector's reconnect
            // duration. Otherwise, when reached from SelectView, pause was pressed on the stored
            // connected box, which is therefore non-null.
            if (_pausedStatusViewModel.Duration == TimeSpan.Zero)
            {
                var pauseDuration = new TimeSpan();
                if (_autoConnector.AutoConnectingPaused)
                {
                    _pausedStatusViewModel.ReconnectPauseEnabled = true;
                    pauseDuration = _autoConnector.ReconnectDuration;
                }
                else
                {
                    _pausedStatusViewModel.ReconnectPauseEnabled = false;
                    pauseDuration = _connectedStatusViewModel.PauseDuration;
                }

                _pausedStatusViewModel.Duration = pauseDuration;
            }

            return _pausedStatusViewModel;
        }

        private string GetParsedIspInformation(IpInsightsInformation insightsInformation)
        {
            // Until the insights are loaded, the loading text is returned instead.
            if (!insightsInformation.IsLoaded)
            {
                return Translations.IpsInsightsLoading;
            }

            string generalInformation =
                Translations.IpsInsightsIP + ": " + insightsInformation.Ip + " · " + Translations.IpsInsightsISP + ": " + insightsInformation.IspName;

            if (generalInformation.Length < 64)
            {
                return generalInformation;
            }

            return Translations.IpsInsightsIP + ": " + insightsInformation.Ip + Environment.NewLine +
                   Translations.IpsInsightsISP + ": " + insightsInformation.IspName;
        }

        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly DisconnectedStatusViewModel _disconnectedStatusViewModel;
        private readonly PausedStatusViewModel _pausedStatusViewModel;
        private readonly CurrentUser _currentUser;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        private readonly ITrustedWifiManager _trustedWifiManager;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IAutoConnector _autoConnector;
        /// <summary>
        /// Starts as loading text with both flags false; UpdateIp, UpdateIpFailed and Handle
        /// replace it.
        /// </summary>
        private IspTooltipInformation _tooltipInformation = new IspTooltipInformation(Translations.IpsInsightsLoading, false, false);
        private readonly IIspInformationProvider _ispInformationProvider;
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private ITooltippable _activeItem;
        /// <summary>
        /// Last regular connected box, kept after disconnecting so its pressed flags and pause
        /// duration can still be read.
        /// </summary>
        private ConnectedStatusViewModel _connectedStatusViewModel;
    }
}
