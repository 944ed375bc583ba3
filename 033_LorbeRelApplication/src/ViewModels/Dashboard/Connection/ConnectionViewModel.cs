/*
 * Chooses which dashboard connection screen to show for the current VPN state and fills it with
 * server details. Every state screen is injected once and kept in a field, so each state change
 * reuses the same instance rather than building a new one. When the VpnState property changes, a
 * weak handler switches the active screen and then loads IP and ISP info into it. The Determine
 * methods turn the connection parameters into a Standard, Specialty or Meshnet branch; if no
 * branch fits, they return ActiveItem, so the screen stays as it is. Activation and root-view
 * display also run the screen switch, so the first screen matches the state at startup.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Dashboard.Connection.States;
using LorbeRel.Application.ViewModels.SidePanel.Connection;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Startup;
using UiConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType;
using IBeforeDisplayRootView = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeDisplayRootView;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection
{
    public class ConnectionViewModel : BaseConnectionStateHandler, IBeforeDisplayRootView, IAppEvent
    {
        /// <summary>
        /// One field per connection state screen; none of them is ever replaced after construction.
        /// </summary>
        private readonly DisconnectedViewModel _disconnected;
        private readonly FindingServerViewModel _findingServerViewModel;
        private readonly FindingServerOnAutoConnectViewModel _findingServerOnAutoConnectViewModel;
        private readonly ConnectingToStandardViewModel _connectingToStandardViewModel;
        private readonly ConnectingToSpecialtyViewModel _connectingToSpecialtyViewModel;
        private readonly ConnectingToMeshnetViewModel _connectingToMeshnetViewModel;
        private readonly ConnectedToStandardViewModel _connectedToStandardViewModel;
        private readonly ConnectedToSpecialtyViewModel _connectedToSpecialtyViewModel;
        private readonly ConnectedToMeshnetViewModel _connectedToMeshnetViewModel;
        private readonly PausedFromStandardViewModel _pausedFromStandardViewModel;
        private readonly OfflineStateViewModel _offlineStateViewModel;
        /// <summary>
        /// Meshnet has no paused or auto-connect screen among these fields, so those states fall
        /// back to the current ActiveItem.
        /// </summary>
        private readonly PausedFromSpecialtyViewModel _pausedFromSpecialtyViewModel;
        private readonly AutoConnectingToSpecialtyViewModel _autoConnectingToSpecialtyViewModel;
        private readonly AutoConnectingToStandardViewModel _autoConnectingToStandardViewModel;
        private readonly AutoConnectedToSpecialtyViewModel _autoConnectedToSpecialtyViewModel;
        private readonly AutoConnectedToStandardViewModel _autoConnectedToStandardViewModel;
        private readonly DisconnectedWithTrustedNetworkViewModel _disconnectedWithTrustedNetworkViewModel;

        public ConnectionViewModel(
            IVpnConnectionStateService vpnConnectionStateService,
            IEventFacade eventFacade,
            ICurrentUser currentUser,
            DisconnectedViewModel disconnected,
            FindingServerViewModel findingServerViewModel,
            FindingServerOnAutoConnectViewModel findingServerOnAutoConnectViewModel,
            ConnectingToStandardViewModel connectingToStandardViewModel,
            ConnectingToSpecialtyViewModel connectingToSpecialtyViewModel,
            ConnectingToMeshnetViewModel connectingToMeshnetViewModel,
            ConnectedToStandardViewModel connectedToStandardViewModel,
            ConnectedToSpecialtyViewModel connectedToSpecialtyViewModel,
            OfflineStateViewModel offlineStateViewModel,
            PausedFromStandardViewModel pausedFromStandardViewModel,
            PausedFromSpecialtyViewModel pausedFromSpecialtyViewModel,
            ConnectedToMeshnetViewModel connectedToMeshnetViewModel,
            AutoConnectingToSpecialtyViewModel autoConnectingToSpecialtyViewModel,
            AutoConnectingToStandardViewModel autoConnectingToStandardViewModel,
            AutoConnectedToSpecialtyViewModel autoConnectedToSpecialtyViewModel,
            AutoConnectedToStandardViewModel autoConnectedToStandardViewModel,
            DisconnectedWithTrustedNetworkViewModel disconnectedWithTrustedNetworkViewModel)
            : base(eventFacade, currentUser, vpnConnectionStateService)
        {
            _disconnected = disconnected;
            _findingServerViewModel = findingServerViewModel;
            _findingServerOnAutoConnectViewModel = findingServerOnAutoConnectViewModel;
            _connectingToStandardViewModel = connectingToStandardViewModel;
            _connectingToSpecialtyViewModel = connectingToSpecialtyViewModel;
            _connectingToMeshnetViewModel = connectingToMeshnetViewModel;
            _connectedToStandardViewModel = connectedToStandardViewModel;
            _connectedToSpecialtyViewModel = connectedToSpecialtyViewModel;
            _connectedToMeshnetViewModel = connectedToMeshnetViewModel;
            _offlineStateViewModel = offlineStateViewModel;
            _pausedFromStandardViewModel = pausedFromStandardViewModel;
            _pausedFromSpecialtyViewModel = pausedFromSpecialtyViewModel;
            _autoConnectingToSpecialtyViewModel = autoConnectingToSpecialtyViewModel;
            _autoConnectingToStandardViewModel = autoConnectingToStandardViewModel;
            _autoConnectedToSpecialtyViewModel = autoConnectedToSpecialtyViewModel;
            _autoConnectedToStandardViewModel = autoConnectedToStandardViewModel;
            _disconnectedWithTrustedNetworkViewModel = disconnectedWithTrustedNetworkViewModel;

            // WPF's PropertyChangedEventManager keeps only a weak reference to this handler and
            // raises it just for VpnState changes, not for every property this object raises.
            PropertyChangedEventManager.AddHandler(this, VpnStatePropertyChangedHandler, nameof(VpnState));
            // Subscribed after all fields are assigned, so a VpnState change during setup cannot
            // hit an unset screen field.
            this.EnableActiveItemSynchronization();
        }

        /// <summary>
        /// Runs the base handling first, then passes the new network flags to both auto-connected
        /// screens. They get the flags even while inactive, so they are already current when a
        /// later state change activates them.
        /// </summary>
        public override async Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
        {
            await base.Handle(message, cancellationToken);
            _autoConnectedToSpecialtyViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);
            _autoConnectedToStandardViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);
        }

        /// <summary>
        /// Both tasks are started with SafeIgnore and not awaited, so showing the root view is not
        /// delayed. LoadIpInfo reads whatever ActiveItem is when it runs, which may still be the
        /// screen from before the switch.
        /// </summary>
        public Task OnBeforeDisplayRootView()
        {
            ChangeStateScreen(VpnState).SafeIgnore();
            LoadIpInfo().SafeIgnore();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-syncs the screen with the state each time this conductor is activated. Unlike the
        /// property-change path, it does not load IP info.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await ChangeStateScreen(VpnState);
        }

        /// <summary>
        /// Maps a state to a screen and activates it. For example, Connected with a FastestCountry
        /// parameter becomes Standard, and the connected-to-standard screen is activated with that
        /// server name and country code. MeshnetConnected uses the same connected branch, so its
        /// screen comes from the parameters, not from the state. A state not listed returns a
        /// completed task and leaves the active screen as it is.
        /// </summary>
        private Task ChangeStateScreen(ConnectionState state)
            => state switch
            {
                ConnectionState.Disconnected => ActivateItemAsync(_disconnected),
                ConnectionState.Paused => ActivateItemAsync(DeterminePausedViewModel(CurrentConnectionState)),
                ConnectionState.FindingServer => ActivateItemAsync(_findingServerViewModel),
                ConnectionState.FindingServerOnAutoConnect => ActivateItemAsync(_findingServerOnAutoConnectViewModel),
                ConnectionState.AutoConnecting => ActivateItemAsync(DetermineAutoConnectingViewModel(CurrentConnectionState)),
                ConnectionState.Connecting => ActivateItemAsync(DetermineConnectingViewModel(CurrentConnectionState)),
                ConnectionState.Connected => ActivateItemAsync(DetermineConnectedViewModel(CurrentConnectionState)),
                ConnectionState.MeshnetConnected => ActivateItemAsync(DetermineConnectedViewModel(CurrentConnectionState)),
                ConnectionState.Offline => ActivateItemAsync(_offlineStateViewModel),
                ConnectionState.AutoConnected => ActivateItemAsync(DetermineAutoConnectedViewModel(CurrentConnectionState)),
                ConnectionState.OnTrustedNetwork => ActivateItemAsync(_disconnectedWithTrustedNetworkViewModel),
                _ => Task.CompletedTask,
            };

        /// <summary>
        /// Only screens that implement ICarryIpIspInfo are loaded. Any other active item, or none,
        /// makes this a no-op. The load is given default instead of a real cancellation token.
        /// </summary>
        private async Task LoadIpInfo()
        {
            if (ActiveItem is ICarryIpIspInfo viewModel)
            {
                await viewModel.LoadIpIspInfo(default);
            }
        }

        /// <summary>
        /// Event handlers must return void, so the async work is started and handed to SafeIgnore
        /// rather than awaited.
        /// </summary>
        private void VpnStatePropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs? e)
        {
            OnVpnStatePropertyChanged().SafeIgnore();
        }

        /// <summary>
        /// The order matters: the screen is switched first, so the IP info goes into the screen for
        /// the new state and not the previous one.
        /// </summary>
        private async Task OnVpnStatePropertyChanged()
        {
            await ChangeStateScreen(VpnState);
            await LoadIpInfo();
        }

        /// <summary>
        /// Has no Meshnet branch, so pausing a Meshnet connection (or an Unknown type) keeps the
        /// current ActiveItem.
        /// </summary>
        private Screen DeterminePausedViewModel(VpnConnectionState connectionState) =>
            DetermineConnectionType(connectionState.ConnectionParameters) switch
            {
                ConnectionType.Standard => _pausedFromStandardViewModel.WithCountry(connectionState.ServerCountryCode()),
                ConnectionType.Specialty => _pausedFromSpecialtyViewModel.WithServerGroup(connectionState.ServerCategory()),
                _ => ActiveItem,
            };

        /// <summary>
        /// For Standard, the country code is attached. For Specialty, the server category is
        /// attached. Meshnet gets only the server name.
        /// </summary>
        private Screen DetermineConnectingViewModel(VpnConnectionState connectionState) =>
            DetermineConnectionType(connectionState.ConnectionParameters) switch
            {
                ConnectionType.Standard => _connectingToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode()),
                ConnectionType.Specialty => _connectingToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory()),
                ConnectionType.Meshnet => _connectingToMeshnetViewModel
                    .WithServer(connectionState.ServerName()),
                _ => ActiveItem,
            };

        /// <summary>
        /// Auto-connecting has no Meshnet branch, so a Meshnet or Unknown type keeps the current
        /// ActiveItem.
        /// </summary>
        private Screen DetermineAutoConnectingViewModel(VpnConnectionState connectionState) =>
            DetermineConnectionType(connectionState.ConnectionParameters) switch
            {
                ConnectionType.Standard => _autoConnectingToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode()),
                ConnectionType.Specialty => _autoConnectingToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory()),
                _ => ActiveItem,
            };

        /// <summary>
        /// Shares the Standard and Specialty split with the connected screens. The network flags
        /// for these screens come separately through Handle(AutoConnectChanged).
        /// </summary>
        private Screen DetermineAutoConnectedViewModel(VpnConnectionState connectionState) =>
            DetermineConnectionType(connectionState.ConnectionParameters) switch
            {
                ConnectionType.Standard => _autoConnectedToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode()),
                ConnectionType.Specialty => _autoConnectedToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory()),
                _ => ActiveItem,
            };

        /// <summary>
        /// Used for both Connected and MeshnetConnected. Meshnet gets only the server name, with no
        /// country or group.
        /// </summary>
        private Screen DetermineConnectedViewModel(VpnConnectionState connectionState) =>
            DetermineConnectionType(connectionState.ConnectionParameters) switch
            {
                ConnectionType.Standard => _connectedToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode()),
                ConnectionType.Specialty => _connectedToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory()),
                ConnectionType.Meshnet => _connectedToMeshnetViewModel
                    .WithServer(connectionState.ServerName()),
                _ => ActiveItem,
            };

        /// <summary>
        /// The ?. makes the switch input null when there are no parameters. Null matches no
        /// constant, so it goes to Unknown, and every caller then keeps ActiveItem. Invalid is
        /// mapped to Standard, not Unknown, so an invalid type still shows a standard screen.
        /// </summary>
        private ConnectionType DetermineConnectionType(UiConnectParameters? connectionParameters) =>
            connectionParameters?.ConnectionType switch
            {
                UiConnectionType.Invalid => ConnectionType.Standard,
                UiConnectionType.FastestCountry => ConnectionType.Standard,
                UiConnectionType.SelectedServer => ConnectionType.Specialty,
                UiConnectionType.SuggestedServer => ConnectionType.Standard,
                UiConnectionType.ConnectionHistory => ConnectionType.Standard,
                UiConnectionType.VpnServer => ConnectionType.Specialty,
                UiConnectionType.SuggestedSpecialServer => ConnectionType.Specialty,
                UiConnectionType.MeshnetCustomer => ConnectionType.Meshnet,
                UiConnectionType.ConnectPage => ConnectionType.Specialty,
                _ => ConnectionType.Unknown,
            };
    }
}
