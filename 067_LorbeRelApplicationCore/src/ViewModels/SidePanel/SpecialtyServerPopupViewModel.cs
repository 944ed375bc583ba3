/*
 * Popup for a specialty server group that lists its countries and, for the chosen country, its
 * cities, then connects to the fastest matching server. Activation loads the countries sorted by
 * name. Setting SelectedCountry reloads the cities, and the city row is shown only when there are
 * at least two cities. Connect closes the popup, builds a server query narrowed by the country and
 * city picked, and chooses the connection type from how far the selection goes. The title comes
 * from the group type's translation and is refreshed whenever the language changes.
 */
using LorbeRel.Application.Services.Servers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public sealed class SpecialtyServerPopupViewModel : ServerPopup
    {
        /// <summary>
        /// A country with fewer cities than this, for example a single city, gets no city row and
        /// an empty city list.
        /// </summary>
        private const int MinimumCityCountForShowingCitiesRow = 2;
        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ServerStore _serverStore;

        private ServersPopupCityRow _selectedCity;
        private ServersPopupCountryRow _selectedCountry;
        private object _popupPlacementTarget;
        private bool _showCityRow;
        private string _displayName;
        private ServerGroup _serverGroupType;

        public ListEntryBase FastestCountry { get; } = new()
        {
            LeftIconType = IconTypes.Fastest,
            Text = TranslationKeys.ServerPopupFastestServer.GetValue(),
            ShowLeftIcon = true
        };

        public ListEntryBase FastestCity { get; } = new()
        {
            LeftIconType = IconTypes.Fastest,
            Text = TranslationKeys.ServerPopupFastestServer.GetValue(),
            ShowLeftIcon = true
        };

        public BindableCollection<ServersPopupCountryRow> Countries { get; } = new();
        public BindableCollection<ServersPopupCityRow> Cities { get; } = new();

        public SpecialtyServerPopupViewModel(
            object placementTarget,
            IServerGroup serverGroup,
            IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection,
            ServerStore serverStore,
            ITranslationProvider translationProvider)
        {
            PopupPlacementTarget = placementTarget;

            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _serverStore = serverStore;

            // The group type is read from the query once. The language callback below reuses it to
            // rebuild DisplayName.
            ServerGroupType = _serverGroup.Query().ServerGroup;
            DisplayName = ServerGroupType.GetTranslation();

            translationProvider.ExecuteOnLanguageChanged(() =>
            {
                DisplayName = ServerGroupType.GetTranslation();
            });
        }

        public override string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }

        public ServerGroup ServerGroupType
        {
            get => _serverGroupType;
            set => Set(ref _serverGroupType, value);
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        public ServersPopupCountryRow SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                Set(ref _selectedCountry, value);
                // UpdateSelection is not awaited, so the setter returns before Cities and
                // ShowCityRow are refreshed.
                UpdateSelection(value);
            }
        }

        public ServersPopupCityRow SelectedCity
        {
            get => _selectedCity;
            set => Set(ref _selectedCity, value);
        }

        public bool ShowCityRow
        {
            get => _showCityRow;
            set => Set(ref _showCityRow, value);
        }

        public void Close()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage(), "Close");
        }

        public async Task Connect()
        {
            // Both ids are read before Close so the selection is captured first.
            var selectedCountryId = SelectedCountry?.ServerGroup.Query().CountryId;
            var selectedCityId = SelectedCity?.ServerGroup.Query().CityId;
            // The narrowest choice wins: the city's group, then the country's group, then the
            // popup's own group.
            var targetServerGroup = SelectedCity?.ServerGroup ?? SelectedCountry?.ServerGroup ?? _serverGroup;

            Close();

            // The group-type filter is always applied; country and city filters are added only
            // when an id was selected.
            var queryBuilder = new VpnServerQueryBuilder()
                .OfServerGroup(targetServerGroup.Query().ServerGroup);

            if (selectedCountryId != null)
            {
                queryBuilder = queryBuilder.InCountry(selectedCountryId.Value);
            }

            if (selectedCityId != null)
            {
                queryBuilder = queryBuilder.InCity(selectedCityId.Value);
            }

            var query = queryBuilder.Build();

            // Country with no city gives FastestInCountry, country plus city gives FastestInCity,
            // and no country gives Fastest.
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = query,
                ConnectionType = selectedCountryId == null
                    ? ConnectionType.Fastest
                    : selectedCityId == null
                        ? ConnectionType.FastestInCountry
                        : ConnectionType.FastestInCity,
                AnalyticsData = new AnalyticsData
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.ServerMenu
                }
            });
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            var countries = await CreateCountries();
            // The fetched rows are handed to the bound collection so the view shows them once
            // activation completes.
            Countries.Update(countries);
        }

        private async Task<IList<ServersPopupCountryRow>> CreateCountries()
        {
            var specialtySubgroups = await _serverStore.GetCountriesForCategoryServerGroup(_serverGroup);

            var rowEntries = new List<ServersPopupCountryRow>();

            foreach (var serverGroup in specialtySubgroups)
            {
                // Null entries from the store are skipped rather than producing empty rows.
                if (serverGroup == null)
                {
                    continue;
                }

                rowEntries.Add(new ServersPopupCountryRow(serverGroup, serverGroup.Name));
            }

            // Rows are sorted by group name, the same text shown in each row.
            return rowEntries.OrderBy(x => x.ServerGroup.Name).ToList();
        }

        private async Task<ServersPopupCityRow[]> CreateCitiesForGroup(IServerGroup serverGroup)
        {
            var cities = await _serverStore.GetCitiesForCountryServerGroup(serverGroup);
            var fiveNumberClusterRowItems = new List<ServersPopupCityRow>();

            // ShowCityRow is set as a side effect of building the list, so loading cities also
            // decides whether the row appears.
            if (cities.Length < MinimumCityCountForShowingCitiesRow)
            {
                ShowCityRow = false;
                return Array.Empty<ServersPopupCityRow>();
            }

            ShowCityRow = true;

            foreach (var city in cities)
            {
                fiveNumberClusterRowItems.Add(new ServersPopupCityRow(city, city.Name));
            }

            // Cities are sorted by name, like the countries.
            return fiveNumberClusterRowItems.OrderBy(x => x.ServerGroup.Name).ToArray();
        }

        private async Task UpdateCities()
        {
            // Called only when a country is selected, so the group passed in comes from that
            // country.
            var cities = await CreateCitiesForGroup(SelectedCountry?.ServerGroup);

            Cities.Update(cities);
        }

        private async Task UpdateSelection(ServersPopupCountryRow selectedCountry)
        {
            if (selectedCountry != null)
            {
                await UpdateCities();
            }
            else
            {
                // Clearing the country also clears the city and hides the city row, so Connect
                // falls back to the popup's own group.
                SelectedCity = null;
                ShowCityRow = false;
            }
        }
    }
}
