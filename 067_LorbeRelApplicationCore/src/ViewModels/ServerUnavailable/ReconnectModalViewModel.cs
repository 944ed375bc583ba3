/*
 * Runs a modal that offers a fastest-server choice plus individual servers from the recommended
 * group, and reconnects to whichever one the user picks. Activation reports that the change-server
 * prompt was shown, then loads cached servers for the recommended group's query and rebuilds the
 * list with the fastest entry on top. Reconnect reports that the user proceeded, records whether
 * the intent is automatic or manual, raises the click and analytics notifications, runs the
 * connection through the event facade and then closes the modal. Close only reports that the user
 * declined; it does not close the screen itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Servers;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.ServerUnavailable
{
    public class ReconnectModalViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IServerGroup _recommendedCountry;
        private readonly IServerPicker _serverPicker;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _appSettingsManager;
        private ServersPopupRowViewModel _selectedServer;
        private readonly IMessagingBus _messagingBus;
        public BindableCollection<ServersPopupRowViewModel> Servers { get; } = new BindableCollection<ServersPopupRowViewModel>();

        public ReconnectModalViewModel(IEventFacade eventFacade, IServerGroup recommendedCountry, IAppSettingsManager appSettingsManager, IMessagingBus messagingBus, IServerPicker serverPicker, IUiVpnConnection uiVpnConnection)
        {
            _serverPicker = serverPicker;
            _uiVpnConnection = uiVpnConnection;
            _eventFacade = eventFacade;
            _recommendedCountry = recommendedCountry;
            _appSettingsManager = appSettingsManager;
            _messagingBus = messagingBus;
        }

        public ServersPopupRowViewModel SelectedServer
        {
            get => _selectedServer;
            set => Set(ref _selectedServer, value);
        }

        public async Task Reconnect()
        {
            await _messagingBus.RaiseEvent(new ChangeServerProceedNotification(ChangeServerNotificationOrigin.Console, true));
            // The fastest entry counts as an automatic choice, and only the click notification is
            // raised for it.
            if (SelectedServer is ServersPopupFastestServerViewModel)
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Auto);
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("reconnect_popup", "connect_to_fastest"));
                await _eventFacade.PublishOnConnectionError(() => _uiVpnConnection.Connect(new UiConnectParameters { Query = SelectedServer.Query, DirectServerToConnect = SelectedServer.ServerDescription }));
            }
            else if (SelectedServer?.ServerDescription != null)
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Manual);
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("reconnect_popup", "connect_to_category"));
                _messagingBus.RaiseEvent(new DirectToServerConnectionIntentNotification(
                    SelectedServer?.ServerDescription,
                    "619rxyo309",
                    _appSettingsManager.Get().VpnProtocol.GetAnalyticsDescription(),
                    SelectedServer.ServerDescription.MetaData.Category().GetAnalyticsDescription(),
                    AnalyticsParameters.FormatServerName(SelectedServer.ServerDescription.ServerConnectRelatedInfo.PublicKey),
                    "681islk670",
                    _appSettingsManager.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription(), null));
                // The connect call is handed to PublishOnConnectionError as a delegate rather than
                // invoked directly.
                await _eventFacade.PublishOnConnectionError(() => _uiVpnConnection.Connect(new UiConnectParameters { Query = SelectedServer.Query, DirectServerToConnect = SelectedServer.ServerDescription }));
            }
            else throw new LorbeRelCoreException(Exceptions.CantReconnectToServer);
            // Closing waits for the connection task, so an exception from it, or the throw above
            // for a null selection or a row without a description, leaves the modal open.
            await TryCloseAsync();
        }

        public void Close()
        {
            _messagingBus.RaiseEvent(new ChangeServerProceedNotification(ChangeServerNotificationOrigin.Console, false));
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _messagingBus.RaiseEvent(new ChangeServerShownNotification(ChangeServerNotificationOrigin.Console));
            await base.OnActivateAsync(cancellationToken);
            // The list is rebuilt only after base activation and the cached-server lookup have
            // both completed.
            UpdateServers(await _serverPicker.CachedServersOrdered(_recommendedCountry.Query()));
        }

        private void UpdateServers(IEnumerable<ServerDescription> servers)
        {
            // The list is seeded with the fastest entry, so that entry is index 0, ahead of every
            // sorted server.
            var results = new List<ServersPopupRowViewModel>() { new ServersPopupFastestServerViewModel(_recommendedCountry) };

            // Each row's query keeps the recommended protocol and server group but narrows to that
            // server's own country and city. OrderBy is stable, so loads 40, 10, 25 become 10, 25,
            // 40, and equal loads keep the picker's order.
            results.AddRange(servers
                .Select(s => new ServersPopupServerRowViewModel(s,
                    new VpnServerQuery(
                        _recommendedCountry.Query().Protocol, _recommendedCountry.Query().ServerGroup,
                        s.MetaData.CountryId, s.MetaData.CityId)))
                .OrderBy(e => e.Load)); // Reordering of servers on fetch is ordered by load asc

            Servers.Update(results);
            // Preselects the first row. On an empty collection this yields null, which Reconnect
            // turns into the exception.
            SelectedServer = Servers.FirstOrDefault();
        }
    }
}
