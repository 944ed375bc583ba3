/*
 * Drives the servers popup for one server group. On activation it builds region rows: a Fastest
 * region, a separator, then one row per sub-group, and each region holds its own server rows
 * (Fastest, separator, then servers by load). Choosing a region swaps the Servers list and selects
 * its first row, which recomputes CanConnect. Connect closes the popup, puts the query, the group
 * and the analytics notifications into UiConnectParameters and passes them to IUiVpnConnection. It
 * raises a server-side analytic only when a specific server was chosen. While the popup is active,
 * connection state notifications update CanConnect and the matching server row.
 */
using LorbeRel.Application.Services.Servers;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using MediatR;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.ServerPicker;
using ServerGroup = LorbeRel.Core.Models.Servers.ServerGroup;
using LorbeRel.Core;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;
using Country = LorbeRel.Application.Core.Services.Servers.Country;
using City = LorbeRel.Application.Core.Services.Servers.City;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    // Found before 067's same-named TranslationKeysExtensions, so GetValue and GetTranslation bind to 036's.
    using LorbeRel.Core.Extensions;

    /// <summary>
    /// Gets UiConnectionStateChangedNotification through MediatR. Handle does nothing while the
    /// screen is not active.
    /// </summary>
    public class ServersPopupViewModel : Screen, INotificationHandler<UiConnectionStateChangedNotification>
    {
        /// <summary>
        /// The group the popup shows: its Name becomes the title, Groups() becomes the region rows,
        /// and Query() picks the servers for the Fastest region.
        /// </summary>
        private readonly IServerGroup _serverGroup;
        private readonly IServerPicker _serverPicker;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IMessagingBus _messagingBus;
        private readonly IAppSettingsManager _appSettingsManager;

        private object _popupPlacementTarget;
        private ServersPopupRowViewModel _selectedServer;
        private ServersPopupRegionRowViewModel _selectedCity;
        private string _title;
        private string _id;
        private bool _canConnect;
        private string _description;

        /// <summary>
        /// Region rows: the Fastest region first, then a separator, then one row per sub-group in
        /// the order Groups() returns them.
        /// </summary>
        public BindableCollection<ServersPopupRegionRowViewModel> Cities { get; set; } = new BindableCollection<ServersPopupRegionRowViewModel>();

        /// <summary>
        /// Server rows of the selected region only. The list is replaced on each change of
        /// SelectedCity.
        /// </summary>
        public BindableCollection<ServersPopupRowViewModel> Servers { get; set; } = new BindableCollection<ServersPopupRowViewModel>();

        public ServersPopupViewModel(
            object placementTarget,
            IServerGroup serverGroup,
            IServerPicker serverPicker,
            IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection,
            IAppSettingsManager appSettingsManager,
            IMessagingBus messagingBus)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            // Category groups label the region list as cities. Every other group type labels it as
            // regions.
            CityLabel = _serverGroup is Category
                ? TranslationKeys.PopupCitiesLabel.GetValue()
                : TranslationKeys.PopupRegionsLabel.GetValue();
            _serverPicker = serverPicker;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _appSettingsManager = appSettingsManager;
            _messagingBus = messagingBus;
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        public ServersPopupRowViewModel SelectedServer
        {
            get => _selectedServer;
            set
            {
                Set(ref _selectedServer, value);
                // UpdateCanConnect is async void, so CanConnect may change only after this setter
                // has returned.
                UpdateCanConnect(value);
            }
        }

        public ServersPopupRegionRowViewModel SelectedCity
        {
            get => _selectedCity;
            set
            {
                Set(ref _selectedCity, value);
                // The order matters. Servers must first be refilled from the new region, because
                // ResetSelectedServer then picks the first row of that new list.
                UpdateToRegionServers();
                ResetSelectedServer();
            }
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string Id
        {
            get => _id;
            set => Set(ref _id, value);
        }

        public bool CanConnect
        {
            get => _canConnect;
            set => Set(ref _canConnect, value);
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public string CityLabel { get; }

        public void Close()
        {
            // The close message is published without being awaited.
            _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage());
        }

        public async void Connect()
        {
            // The popup closes first. The connection then runs from the awaited task, and the
            // caller gets no task to wait on.
            Close();
            await CollectParametersAndConnect();
        }

        private async Task CollectParametersAndConnect()
        {
            var server = SelectedServer;
            ServerGroup? group = null;

            UiConnectionClickNotification uiConnectionClickNotification = null;
            UiConnectionClickedNotification uiConnectionClickedNotification = null;
            DirectToServerConnectionIntentNotification directToServerConnectionIntentNotification = null;

            // Any row that is not a specific server, such as Fastest, gets only a click
            // notification. A specific server row gets a clicked notification plus a
            // direct-to-server intent built from its server description, the current protocol, the
            // server's category and its formatted public key.
            if (SelectedServer is not ServersPopupServerRowViewModel)
            {
                uiConnectionClickNotification = new UiConnectionClickNotification(
                    "860xpmg243",
                    "619rxyo309",
                    null
                );
            }
            else
            {
                uiConnectionClickedNotification =
                    new UiConnectionClickedNotification(
                        "recent_sidepanel",
                        "connect_to_category"
                    );

                directToServerConnectionIntentNotification =
                    new DirectToServerConnectionIntentNotification(
                        SelectedServer.ServerDescription,
                        "619rxyo309",
                        _appSettingsManager.Get().VpnProtocol.GetAnalyticsDescription(),
                        SelectedServer.ServerDescription?.MetaData.Category().GetAnalyticsDescription(),
                        AnalyticsParameters.FormatServerName(SelectedServer.ServerDescription?.ServerConnectRelatedInfo.PublicKey),
                        "860xpmg243",
                        _appSettingsManager.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription()
                    );
            }

            IServerGroup serverGroup;

            // With a named region selected and its Fastest row chosen, the group is looked up
            // again by name among Groups(). First throws if no name matches. In every other case
            // the popup's own group is used.
            if (SelectedCity is not ServersPopupFastestRegionViewModel &&
                SelectedServer is ServersPopupFastestServerViewModel)
            {
                IServerGroup[] groups = await _serverGroup.Groups();
                serverGroup = groups.First(r => r.Name == SelectedCity.Name);
            }
            else
            {
                serverGroup = _serverGroup;
            }

            if (SelectedServer.ServerDescription == null &&
                SelectedServer.Query.ServerGroup != ServerGroup.Normal) group = SelectedServer.Query.ServerGroup;

            var parameters = new UiConnectParameters
            {
                Query = SelectedServer.Query, Group = serverGroup, DirectServerToConnect = server.ServerDescription,
                ConnectionIntentType = SelectedServer.GetConnectionIntentType(),
                ConnectionIntentGroup = group,
                AnalyticsData = new AnalyticsData()
                {
                    UiConnectionClickNotification = uiConnectionClickNotification,
                    UiConnectionClickedNotification = uiConnectionClickedNotification,
                    DirectToServerConnectionIntentNotification = directToServerConnectionIntentNotification
                }
            };

            await _uiVpnConnection.Connect(parameters);

            // Runs after the connection attempt has been awaited, and only when a specific server
            // was chosen.
            if (SelectedServer.ServerDescription != null)
            {
                _messagingBus.RaiseEvent(
                    ServerSideServerAnalytic.ConnectionIntentToSpecificServer(
                        SelectedServer.ServerDescription,
                        _appSettingsManager.Get().VpnProtocol,
                        SelectedServer.Query.ServerGroup
                        ));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Id is the country code for country groups and the group name for all others.
            Title = _serverGroup.Name;

            if (_serverGroup is ICountryServerGroup group)
            {
                Id = group.CountryCode;
            }
            else
            {
                Id = _serverGroup.Name;
            }

            IEnumerable<ServersPopupRegionRowViewModel> regions = await CreateRegions();

            Cities.Update(regions);
            // Selecting the first region, the Fastest region, fills Servers through the
            // SelectedCity setter and selects its Fastest row.
            SelectedCity = Cities.FirstOrDefault();
            SetDescription();

            // Applies the current connection state once, so the connected server's row shows its
            // state without waiting for a notification.
            UpdateServersStates(await _uiVpnConnection.State());
        }

        public async Task Handle(UiConnectionStateChangedNotification notification, CancellationToken token)
        {
            if (!IsActive)
            {
                await Task.CompletedTask;
                return;
            }

            // True when disconnected, or when connected to a server whose Id differs from the
            // selected row's. For example, connected to Id 5: a selected row with Id 5 gives
            // false, and a Fastest row with no description gives true because 5 differs from null.
            // Overload is not checked here, unlike UpdateCanConnect.
            CanConnect = notification.State.State == VpnState.Disconnected ||
                         notification.State.ServerDescription != null &&
                         notification.State.ServerDescription.ServerConnectRelatedInfo.Id !=
                         SelectedServer?.ServerDescription?.ServerConnectRelatedInfo.Id;
            UpdateServersStates(notification.State);
            await Task.CompletedTask;
        }

        private void UpdateServersStates(UiConnectionState state)
        {
            // Matches by name, so only the first row whose non-null Name equals the state's server
            // name is updated. Every other row keeps its VpnState.
            ServersPopupRowViewModel currentServer = Servers.FirstOrDefault(s =>
                s.Name != null && s.Name == state.ServerName());

            if (currentServer != null)
            {
                currentServer.VpnState = state.State;
                NotifyOfPropertyChange(nameof(Servers));
            }
        }

        private void UpdateToRegionServers()
        {
            // A null region gives an empty server list.
            Servers.Update(SelectedCity?.Servers ?? Array.Empty<ServersPopupRowViewModel>());
        }

        private void ResetSelectedServer()
        {
            SelectedServer = Servers.FirstOrDefault();
        }

        /// <summary>
        /// True when disconnected, or when the row is not overloaded and its name differs from the
        /// connected server's name. For example, while connected to "X": row "X" gives false, an
        /// overloaded row "Y" gives false, and a null row gives false because the property pattern
        /// fails.
        /// </summary>
        private async void UpdateCanConnect(ServersPopupRowViewModel server)
        {
            VpnState currentState = (await _uiVpnConnection.State()).State;

            string currentServerName = (await _uiVpnConnection.State()).ServerDescription?.ServerConnectRelatedInfo?.Name;
            string selectedServerName = server?.Name;

            CanConnect = currentState == VpnState.Disconnected || server is { IsOverloaded: false } &&
                         currentServerName != selectedServerName;
        }

        private async Task<IList<ServersPopupRegionRowViewModel>> CreateRegions()
        {
            // 0 is kept when the group has no country. Fastest then gets no country filter.
            int countryId = 0;
            var usedGroup = _appSettingsManager.IsObfuscationVpnProtocolEnabled()
                ? ServerGroup.Obfuscated
                : ServerGroup.Normal;

            if (_serverGroup is ICountryServerGroup serverGroup)
            {
                countryId = serverGroup.CountryId;
            }

            if (_serverGroup is Category category)
            {
                usedGroup = category.Name.GetEnumValueByDescription<ServerGroup, TranslatedDescription>();
            }


            IEnumerable<IServerGroup> cities = await _serverGroup.Groups();

            var list = new List<ServersPopupRegionRowViewModel>();
            var regions = list;

            // The Fastest region uses the ordered cached servers of the whole group's query. It
            // passes a country id only for country groups.
            regions.Add(
                new ServersPopupFastestRegionViewModel(
                    await CreateServersForGroup(
                        await _serverPicker.CachedServersOrdered(_serverGroup.Query()),
                        usedGroup,
                        _serverGroup is ICountryServerGroup ? (int?)countryId : null,
                        null)));

            list.Add(new ServersPopupRegionSeparatorViewModel());

            List<ServersPopupRegionRowViewModel> serversPopupRowViewModels = list;

            // Sub-groups are awaited one after another, so the rows keep the order of Groups().
            foreach (IServerGroup city in cities)
            {
                serversPopupRowViewModels.Add(await CreateCityRow(city, countryId, usedGroup));
            }

            return serversPopupRowViewModels;
        }

        /// <summary>
        /// Country and CategoryCountry sub-groups replace countryId with their own. A City keeps
        /// the passed countryId and adds its own Id. For example, a City with Id 42 in a popup for
        /// country 7 gives a Fastest query for country 7 and city 42.
        /// </summary>
        private async Task<ServersPopupCityRowViewModel> CreateCityRow(
            IServerGroup serverGroup,
            int countryId,
            ServerGroup @group)
        {
            // Only a City sets cityId. For countries cityId stays null, so the Fastest query
            // applies no city filter.
            int? cityId = null;
            switch (serverGroup)
            {
                case CategoryCountry categoryCountry:
                    countryId = categoryCountry.CountryId;
                    break;
                case Country country:
                    countryId = country.CountryId;
                    break;
                case City city:
                    cityId = city.Id;
                    break;
            }

            ServerDescription[] servers = await _serverPicker.CachedServersOrdered(serverGroup.Query());
            return new ServersPopupCityRowViewModel(
                await CreateServersForGroup(servers, @group, countryId, cityId),
                serverGroup.Name);
        }

        private async Task<ServersPopupRowViewModel[]> CreateServersForGroup(
            ServerDescription[] servers,
            ServerGroup serverGroup,
            int? countryId,
            int? cityId)
        {
            var protocol = _appSettingsManager.Get().VpnProtocol;

            // The capacity of servers.Length + 2 makes room for the Fastest row and the separator
            // that lead the list.
            var serversForRegion = new List<ServersPopupRowViewModel>(servers.Length + 2)
            {
                new ServersPopupFastestServerViewModel(servers, _serverPicker, protocol, serverGroup, countryId, cityId),
                new ServersPopupServersSeparatorViewModel()
            };
            // Each server gets a query for the current protocol, the chosen group and its own
            // country and city. OrderBy is stable and ascending, so loads 70, 20, 45 become 20,
            // 45, 70, and equal loads keep the picker's order.
            serversForRegion.AddRange(
                servers.Select(s => new ServersPopupServerRowViewModel(s,
                        new VpnServerQuery(protocol, serverGroup, s.MetaData.CountryId, s.MetaData.CityId))
                    ).OrderBy(s => s.Load));
            return serversForRegion.ToArray();
        }

        private void SetDescription()
        {
            // Only Country groups get a description. It is the number of countable region rows
            // plus the singular or plural word, for example "1" with the City text or "3" with the
            // Cities text.
            if (_serverGroup is Country)
            {
                Description =
                    $"{Cities.Count(item => item.IsCountable)} {(Cities.Count(item => item.IsCountable) == 1 ? TranslationKeys.City.GetValue() : TranslationKeys.Cities.GetValue())}";
            }
        }
    }
}
