/*
 * Backs the header connect button by mirroring the VPN connection's state into a bindable VpnState
 * property. On click, it reports the click on the messaging bus, quick-connects to the current
 * standard server group through the UI connection service, and then records quick connect as the
 * connection intent in settings.
 */
using LorbeRel.Application.Core.Services.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Interfaces.Servers;
using IVpnConnection = LorbeRel.Core.Interfaces.Vpn.IVpnConnection;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class ConnectButtonViewModel : AppScreen
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IVpnConnection _vpnConnection;
        private readonly Current<IServerGroup> _standardServers;
        private readonly IMessagingBus _messagingBus;
        private readonly IAppSettingsManager _settingsManager;
        private VpnState _vpnState;

        public ConnectButtonViewModel(IVpnConnection vpnConnection, Current<IServerGroup> standardServers,
            IUiVpnConnection uiVpnConnection, IMessagingBus messagingBus, IAppSettingsManager settingsManager)
        {
            _vpnConnection = vpnConnection;
            _standardServers = standardServers;
            _uiVpnConnection = uiVpnConnection;
            _messagingBus = messagingBus;
            _settingsManager = settingsManager;

            // Every status change from the connection replaces VpnState, and Set raises the
            // property change for bindings.
            _vpnConnection.StatusChanged += (s, e) =>
            {
                VpnState = e.State;
            };
        }

        public VpnState VpnState
        {
            get => _vpnState;
            set => Set(ref _vpnState, value);
        }

        /// <summary>
        /// Being async void, callers cannot await this; the settings save runs only after the
        /// connect task completes.
        /// </summary>
        public async void Connect()
        {
            _messagingBus.RaiseEvent(new UiConnectionClickNotification("125rtee857", "619rxyo309", null));

            // Value() is read once for the group argument and again inside the toggle delegate
            // whenever that delegate is invoked.
            await _uiVpnConnection.ConnectToCountryGroup(() => _vpnConnection.ToggleConnect((IConnectable)_standardServers.Value()),
                _standardServers.Value(), true);

            _settingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.QuickConnect);
        }
    }
}
