/*
 * Tray-popup version of the reconnect flow: it lists a fastest-server entry and the recommended
 * group's servers sorted by load, and reconnects to the chosen one. Activation reports the
 * change-server prompt as shown from the tray, then rebuilds the list from cached servers.
 * Reconnect reports that the user proceeded, saves an automatic or manual intent, raises the
 * analytics notifications, connects through the event facade, brings the main window forward and
 * starts closing the popup. Close reports that the user declined and then runs the base popup
 * close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Servers;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.ServerUnavailable
{
    public class ReconnectTrayViewModel : TrayPopupViewModelBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IServerGroup _recommendedCountry;
        private readonly IServerPicker _serverPicker;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IMessagingBus _messagingBus;
        private ServersPopupRowViewModel _selectedServer;

        public BindableCollection<ServersPopupRowViewModel> Servers { get; } = new BindableCollection<ServersPopupRowViewModel>();

        public ReconnectTrayViewModel(IEventFacade eventFacade, IServerGroup recommendedCountry, IAppSettingsManager appSettingsManager, IMessagingBus messagingBus, IServerPicker serverPicker, IUiVpnConnection uiVpnConnection)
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
            await _messagingBus.RaiseEvent(new ChangeServerProceedNotification(ChangeServerNotificationOrigin.Tray, true));
            // The fastest entry means automatic intent, with only the click notification raised;
            // no direct-server analytics follow.
            if (SelectedServer is ServersPopupFastestServerViewModel)
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Auto);
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("reconnect_tray", "connect_to_fastest"));
                await _eventFacade.PublishOnConnectionError(() => _uiVpnConnection.Connect(new UiConnectParameters { Query = SelectedServer.Query, DirectServerToConnect = SelectedServer.ServerDescription }));
            }
            else if (SelectedServer?.ServerDescription != null)
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Manual);
                _messagingBus.RaiseEvent(new DirectToServerConnectionIntentNotification(
                    SelectedServer.ServerDescription,
                    "619rxyo309",
                    _appSettingsManager.Get().VpnProtocol.GetAnalyticsDescription(),
                    SelectedServer.ServerDescription.MetaData.Category().GetAnalyticsDescription(),
                    AnalyticsParameters.FormatServerName(SelectedServer.ServerDescription.ServerConnectRelatedInfo.PublicKey),
                    "260jefw497",
                    _appSettingsManager.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription(), null));
                // In the tray flow, the intent notification is raised before the click
                // notification.
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("reconnect_tray", "connect_to_category"));
                await _eventFacade.PublishOnConnectionError(() => _uiVpnConnection.Connect(new UiConnectParameters { Query = SelectedServer.Query, DirectServerToConnect = SelectedServer.ServerDescription }));
            }
            else throw new LorbeRelCoreException(Exceptions.CantReconnectToServer);
            // Reached only after the connection task finishes; ShowShellMessage is published
            // without waiting for it.
            BringAppToFront();
            // The close task is not awaited, so Reconnect can complete before the popup has
            // closed.
            TryCloseAsync();
        }

        public override void Close()
        {
            _messagingBus.RaiseEvent(new ChangeServerProceedNotification(ChangeServerNotificationOrigin.Tray, false));
            // The decline is reported before the base popup close runs.
            base.Close();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _messagingBus.RaiseEvent(new ChangeServerShownNotification(ChangeServerNotificationOrigin.Tray));
            await base.OnActivateAsync(cancellationToken);
            // The list is rebuilt only after base activation and the cached-server lookup have
            // both completed.
            UpdateServers(await _serverPicker.CachedServersOrdered(_recommendedCountry.Query()));
        }

        private void UpdateServers(IEnumerable<ServerDescription> servers)
        {
            // Seeding the list with the fastest entry places it ahead of every sorted server.
            var results = new List<ServersPopupRowViewModel> { new ServersPopupFastestServerViewModel(_recommendedCountry) };
            // Each server gets a query with the recommended protocol and group, narrowed to its
            // own country and city. The stable OrderBy turns loads 30, 5, 30 into 5, 30, 30, with
            // ties kept in the picker's order.
            results.AddRange(servers
                .Select(s => new ServersPopupServerRowViewModel(s,
                    new VpnServerQuery(
                        _recommendedCountry.Query().Protocol, _recommendedCountry.Query().ServerGroup,
                        s.MetaData.CountryId, s.MetaData.CityId)))
                .OrderBy(e => e.Load)); // Reordering of servers on fetch is ordered by load asc

            Servers.Update(results);
            // Selects the first row of the updated collection, so Reconnect uses that row if the
            // user picks nothing else.
            SelectedServer = Servers.First();
        }

        /// <summary>
        /// Publishes ShowShellMessage on the UI thread and discards the task, so callers do not
        /// wait for it.
        /// </summary>
        private void BringAppToFront() => _ = _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
    }
}
