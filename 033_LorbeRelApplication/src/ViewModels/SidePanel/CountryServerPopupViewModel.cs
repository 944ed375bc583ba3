/*
 * Builds the city list for one country server group's popup and turns a row selection into a VPN
 * connect request. The constructor starts an asynchronous load of the group's cities from the
 * server store into Cities. When there are at least two cities, the rows are sorted by name and
 * headed by an "all servers" row that stands for the whole country group. Picking a row publishes
 * close and city-selected events, then connects with a query limited to the country and, for a
 * city row, also to that city. The dashboard flag only changes the analytics origin that is
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization;
using LorbeRel.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class CountryServerPopupViewModel : ServerPopup
    {
        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionController
            _vpnConnectionController;
        private readonly IServerStore _serverStore;
        private readonly bool _isFromDashboard;
        private object _popupPlacementTarget;

        public BindableCollection<ServersPopupCityRow> Cities { get; } = new BindableCollection<ServersPopupCityRow>();

        public CountryServerPopupViewModel(
            object placementTarget,
            IServerGroup serverGroup,
            IEventFacade eventFacade,
            BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionController vpnConnectionController,
            IServerStore serverStore,
            bool isFromDashboard)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _vpnConnectionController = vpnConnectionController;
            _serverStore = serverStore;
            _isFromDashboard = isFromDashboard;
            // InitCities is started without being awaited, so Cities can still be empty when the
            // constructor returns and fills in later through the bindable collection.
            InitCities().SafeIgnore();
        }

        public string DisplayName => _serverGroup.Name;

        /// <summary>
        /// One is subtracted because the first row is the "all servers" row, not a city; for
        /// example three cities give four rows and a count of 3.
        /// </summary>
        public string CityCountLabel => TranslationKeys.ServerPopupCityCountLabel.GetValue(Cities.Count - 1);

        private async Task InitCities()
        {
            Cities.Update(await CreateCitiesForGroup(_serverGroup));
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set
            {
                if (Equals(_popupPlacementTarget, value))
                {
                    return;
                }

                _popupPlacementTarget = value;
                NotifyOfPropertyChange(nameof(PopupPlacementTarget));
            }
        }

        public async Task Close()
        {
            await _eventFacade.PublishAsync(new CloseServersPopup());
        }

        private async Task<ServersPopupCityRow[]> CreateCitiesForGroup(IServerGroup serverGroup)
        {
            var cities = await _serverStore.GetCitiesForCountryServerGroup(serverGroup);
            List<ServersPopupCityRow> cityRows = new ();

            // With zero or one city the popup gets no rows at all, not even the "all servers" row.
            if (cities.Length < 2)
            {
                return cityRows.ToArray();
            }

            // Virtual cities show the translated virtual-location label after the city name,
            // joined by " - ", while plain cities show just their name.
            cityRows.AddRange(cities.Cast<ICityServerGroup>()
                .Select(city => new
                {
                    city,
                    name = city.IsVirtualServer
                        ? $"{city.Name} - {TranslationKeys.ServerPopupVirtualLocationLabel.GetValue()}"
                        : city.Name,
                })
                .Select(t => new ServersPopupCityRow(t.city, t.name)));
            // Sorting uses the group's own Name, so the virtual-location suffix does not affect
            // the order.
            cityRows = cityRows.OrderBy(x => x.ServerGroup.Name).ToList();
            // Inserted after sorting so it always stays first; it wraps the popup's own country
            // group, which Connect later recognizes by reference.
            cityRows.Insert(0, new ServersPopupCityRow(_serverGroup, TranslationKeys.AllServersLabel.GetValue())
            {
                LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Recommended,
            });

            return cityRows.ToArray();
        }

        public async Task SelectionChanged(ServersPopupCityRow sender)
        {
            // Close is not awaited, so closing the popup and the selection event run alongside the
            // connect rather than before it.
            Close();
            _eventFacade.PublishAsync(new SidePanelCitySelected()).SafeIgnore();
            await Connect(sender.ServerGroup);
        }

        private async Task Connect(IServerGroup serverGroup)
        {
            var vpnQueryBuilder = new VpnServerQueryBuilder();
            // The country always comes from the popup's group, whichever row was picked; a group
            // whose query has no country id gives 0.
            vpnQueryBuilder.InCountry(_serverGroup.Query().CountryId ?? 0);

            _eventFacade.Publish(new SidePanelCountryConnectClicked()).SafeIgnore();

            // This is a reference comparison, and only the "all servers" row holds _serverGroup
            // itself, so every city row adds its city id as a filter.
            if (serverGroup != _serverGroup)
            {
                vpnQueryBuilder.InCity(serverGroup.Query().CityId ?? 0);
            }

            VpnServerQuery queryToConnect = vpnQueryBuilder.Build();

            // A query that carries a city id is sent as a City connection, otherwise as a Country
            // connection.
            await _vpnConnectionController.Connect(
                new UiConnectParameters
                {
                    Query = queryToConnect,
                    ConnectionType = queryToConnect.CityId != null ? ConnectionType.City : ConnectionType.Country,
                    AnalyticsData = new ConnectAnalyticsData
                    {
                        Origin = _isFromDashboard ? ConnectOrigin.QuickConnect : ConnectOrigin.SidePanel,
                    },
                });
        }
    }
}
