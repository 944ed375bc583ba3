/*
 * Drives the popup for one specialty server group. It lists the countries that have servers in
 * that group and, once a country is picked, that country's cities when there are at least two. The
 * view model listens to its own PropertyChanged, so setting SelectedCountry loads cities and
 * publishes analytics without any other call. Connect takes the most specific selection, closes
 * the popup and asks the VPN controller to connect with a query narrowed by group, country and
 * city. UserJourneyHelper maps the group type to the journey event published on connect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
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
    public sealed class SpecialtyServerPopupViewModel : ServerPopup
    {
        /// <summary>
        /// With zero or one city the city row is hidden and the list emptied; with two or more it
        /// is shown.
        /// </summary>
        private const int MinimumCityCountForShowingCitiesRow = 2;
        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _uiVpnConnection;
        private readonly IServerStore _serverStore;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Recomputes DisplayName from ServerGroupType whenever the language provider reports a
        /// change.
        /// </summary>
        private readonly EventHandler _languageChangedHandler;
        /// <summary>
        /// Chooses the analytics origin in Connect: dashboard popup versus side-panel popup.
        /// </summary>
        private readonly bool _isFromDashboard;
        private string? _displayName;
        private ServerGroup _serverGroupType;
        private object? _popupPlacementTarget;
        private ServersPopupCountryRow? _selectedCountry;
        private ServersPopupCityRow? _selectedCity;
        private bool _showCityRow;

        /// <summary>
        /// The text is translated once when the instance is created; only DisplayName is refreshed
        /// on a language change.
        /// </summary>
        public ListEntryBase FastestCountry { get; } = new()
        {
            LeftIconType = IconTypes.Optimized,
            Text = TranslationKeys.ServerPopup_Fastest.GetValue(),
            ShowLeftIcon = true
        };

        public ListEntryBase FastestCity { get; } = new()
        {
            LeftIconType = IconTypes.Optimized,
            Text = TranslationKeys.ServerPopup_Fastest.GetValue(),
            ShowLeftIcon = true
        };

        public BindableCollection<ServersPopupCountryRow> Countries { get; } = new();

        public BindableCollection<ServersPopupCityRow> Cities { get; } = new();

        public SpecialtyServerPopupViewModel(
            object? placementTarget,
            IServerGroup serverGroup,
            IEventFacade eventFacade,
            IVpnConnectionController uiVpnConnection,
            IServerStore serverStore,
            ITranslationProvider translationProvider,
            bool isFromDashboard)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _serverStore = serverStore;
            _translationProvider = translationProvider;
            // Reads ServerGroupType when it runs, so it uses the group type current at that
            // moment.
            _languageChangedHandler = (o, e) =>
            {
                DisplayName = ServerGroupType.GetTranslation();
            };

            // The group type must be set before DisplayName, because the title is its translation.
            ServerGroupType = _serverGroup.Query().ServerGroup;
            DisplayName = ServerGroupType.GetTranslation();

            _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);

            // Self-subscription is what links selection changes to city loading and to the
            // selection analytics events.
            PropertyChanged += OnPropertyChanged;
            _isFromDashboard = isFromDashboard;
        }

        public override string? DisplayName
        {
            get => _displayName;
            set
            {
                if (string.Equals(_displayName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _displayName = value;
                NotifyOfPropertyChange(nameof(DisplayName));
            }
        }

        public ServerGroup ServerGroupType
        {
            get => _serverGroupType;
            set
            {
                if (_serverGroupType == value)
                {
                    return;
                }

                _serverGroupType = value;
                NotifyOfPropertyChange(nameof(ServerGroupType));
            }
        }

        public object? PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set
            {
                // The static Equals handles null on either side, so clearing an already empty
                // target raises no notification.
                if (Equals(_popupPlacementTarget, value))
                {
                    return;
                }

                _popupPlacementTarget = value;
                NotifyOfPropertyChange(nameof(PopupPlacementTarget));
            }
        }

        public ServersPopupCountryRow? SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                if (Equals(_selectedCountry, value))
                {
                    return;
                }

                _selectedCountry = value;
                NotifyOfPropertyChange(nameof(SelectedCountry));
            }
        }

        public ServersPopupCityRow? SelectedCity
        {
            get => _selectedCity;
            set
            {
                if (Equals(_selectedCity, value))
                {
                    return;
                }

                _selectedCity = value;
                NotifyOfPropertyChange(nameof(SelectedCity));
            }
        }

        public bool ShowCityRow
        {
            get => _showCityRow;
            set
            {
                if (_showCityRow == value)
                {
                    return;
                }

                _showCityRow = value;
                NotifyOfPropertyChange(nameof(ShowCityRow));
            }
        }

        public async Task Close()
        {
            await _eventFacade.PublishAsync(new CloseServersPopup());
        }

        public async Task Connect()
        {
            // Ids are read from the selected rows up front; each is null when nothing is selected
            // at that level.
            var selectedCountry = SelectedCountry?.ServerGroup.Query().CountryId;
            var selectedCity = SelectedCity?.ServerGroup.Query().CityId;

            // The most specific choice wins: a selected city, else a selected country, else the
            // popup's own group. For example, a country with no city gives the country's group.
            var serverGroup = SelectedCity?.ServerGroup
                              ?? SelectedCountry?.ServerGroup
                              ?? _serverGroup;

            var journeyEvent = UserJourneyHelper.DetermineSpecialtyServer(ServerGroupType);
            // The journey event is published without waiting, then the popup is closed before
            // connecting.
            _ = _eventFacade.Publish(journeyEvent).SafeIgnore();
            await Close();

            // The query is always limited to the chosen group's type and then narrowed by country
            // and city when they are present.
            var queryBuilder = new VpnServerQueryBuilder().OfServerGroup(serverGroup.Query().ServerGroup);

            if (selectedCountry != null)
            {
                queryBuilder = queryBuilder.InCountry(selectedCountry.Value);
            }

            if (selectedCity != null)
            {
                queryBuilder = queryBuilder.InCity(selectedCity.Value);
            }

            var query = queryBuilder.Build();

            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = query,
                ConnectionType = selectedCountry is null
                    ? ConnectionType.FastestGroup
                    : selectedCity is null
                        ? ConnectionType.Country
                        : ConnectionType.City,
                AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = _isFromDashboard
                        ? ConnectOrigin.CategoryPopupDashboard
                        : ConnectOrigin.CategoryPopupSidePanel
                }
            });
        }

        /// <summary>
        /// Only countries are loaded on activation; cities are loaded later, when a country is
        /// selected.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            var countries = await CreateCountries();
            Countries.Update(countries);
        }

        private async Task<IList<ServersPopupCountryRow>> CreateCountries()
        {
            var countriesForCategoryServerGroup = await _serverStore.GetCountriesForCategoryServerGroup(_serverGroup);
            var countriesRows = new List<ServersPopupCountryRow>();

            foreach (var countryServerGroup in countriesForCategoryServerGroup)
            {
                // Null entries from the store are skipped instead of producing a row.
                if (countryServerGroup is null)
                {
                    continue;
                }

                // Only groups that implement ICountryServerGroup get a country code on their row;
                // other groups get a row with just a name.
                if (countryServerGroup is ICountryServerGroup countryGroup)
                {
                    countriesRows.Add(new ServersPopupCountryRow(countryServerGroup, countryServerGroup.Name, countryGroup.CountryCode));
                    continue;
                }

                countriesRows.Add(new ServersPopupCountryRow(countryServerGroup, countryServerGroup.Name));
            }

            // Rows are sorted by group name, whatever order the store returns.
            return countriesRows.OrderBy(x => x.ServerGroup.Name).ToList();
        }

        private async Task<ServersPopupCityRow[]> CreateCitiesForGroup(IServerGroup? serverGroup)
        {
            var cities = await _serverStore.GetCitiesForCountryServerGroup(serverGroup);
            var citiesRows = new List<ServersPopupCityRow>();

            // Returning an empty array here means Cities.Update clears any cities left from the
            // previous country.
            if (cities.Length < MinimumCityCountForShowingCitiesRow)
            {
                ShowCityRow = false;
                return Array.Empty<ServersPopupCityRow>();
            }

            ShowCityRow = true;

            foreach (var cityServerGroup in cities)
            {
                citiesRows.Add(new ServersPopupCityRow(cityServerGroup, cityServerGroup.Name));
            }

            return citiesRows.OrderBy(x => x.ServerGroup.Name).ToArray();
        }

        private async Task UpdateCities()
        {
            var cities = await CreateCitiesForGroup(SelectedCountry?.ServerGroup);
            Cities.Update(cities);
        }

        /// <summary>
        /// Clearing the country clears the city and hides the row, but leaves the Cities collection
        /// as it was.
        /// </summary>
        private async Task UpdateSelection(ServersPopupCountryRow? selectedCountry)
        {
            if (selectedCountry is not null)
            {
                await UpdateCities();
            }
            else
            {
                SelectedCity = null;
                ShowCityRow = false;
            }
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedCountry):
                    // The city load is started and not awaited, since this handler is synchronous;
                    // any failure is left to SafeIgnore.
                    _ = UpdateSelection(SelectedCountry).SafeIgnore();
                    if (SelectedCountry != null)
                    {
                        // Analytics fire only when a country is chosen, not when the selection is
                        // cleared.
                        _ = _eventFacade.PublishAsync(new SpecialtyServerCountrySelected()).SafeIgnore();
                    }

                    break;
                case nameof(SelectedCity):
                    if (SelectedCity != null)
                    {
                        _ = _eventFacade.PublishAsync(new SpecialtyServerCitySelected()).SafeIgnore();
                    }

                    break;
            }
        }
    }

    public static class UserJourneyHelper
    {
        public static IUserJourneyEvent DetermineSpecialtyServer(ServerGroup? specialtyServersName) =>
            specialtyServersName switch
            {
                ServerGroup.DoubleVpn => new SidePanelDoubleVpnConnectClicked(),
                ServerGroup.Onion => new SidePanelOnionConnectClicked(),
                ServerGroup.Dedicated => new SidePanelDedicatedIpConnectClicked(),
                ServerGroup.P2P => new SidePanelP2pConnectClicked(),
                ServerGroup.Obfuscated => new SidePanelObfuscatedConnectClicked(),
                _ => new SidePanelCountryConnectClicked(),
            };
    }
}
