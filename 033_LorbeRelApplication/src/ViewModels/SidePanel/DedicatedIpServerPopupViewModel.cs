/*
 * Drives a popup that lists countries and their dedicated-IP servers and starts a VPN connection
 * from the chosen row. On activation it sets the pinned "fastest" entries, loads and sorts the
 * country rows, and may auto-select the first country. Each change of a selection property reaches
 * OnPropertyChanged, which loads server rows for the chosen country and publishes interaction
 * events. Users who own dedicated IPs see only countries and servers they bought, get no pinned
 * entries and get automatic first-row selection. Connect closes the popup and then builds a server
 * query from the current country, city or server selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Common;
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Application.ViewModels.SidePanel.Connection;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Countries;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Session;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class DedicatedIpServerPopupViewModel : ServerPopup
    {
        /// <summary>
        /// Compared against the number of servers in a group: users without dedicated IPs who get
        /// fewer than 2 servers (e.g. 1) see no server row.
        /// </summary>
        private const int MinimumCityCountForShowingServersRow = 2;
        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionController _vpnConnectionController;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly IServerStore _serverStore;
        /// <summary>
        /// Chooses the connect origin sent with analytics: DashboardSpecialty when true,
        /// DedicatedIpQuickConnect otherwise.
        /// </summary>
        private readonly bool _isFromDashboard;
        private object _placementTarget;
        private ListEntryBase _fastestCountry;
        private ListEntryBase _fastestServer;
        private ServersPopupCountryRow _selectedCountry;
        private ServersPopupCityRow _selectedCity;
        private ServersPopupServerRow _selectedServer;
        private bool _showServerRow;
        private Func<object, string, bool> _serverSearchPredicate;


        public BindableCollection<ServersPopupCountryRow> Countries { get; } = new BindableCollection<ServersPopupCountryRow>();

        public BindableCollection<ServersPopupServerRow> Servers { get; } = new BindableCollection<ServersPopupServerRow>();

        public DedicatedIpServerPopupViewModel(
            object placementTarget,
            IServerGroup serverGroup,
            IEventFacade eventFacade,
            BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionController vpnConnectionController,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            IServerStore serverStore,
            bool isFromDashboard)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _vpnConnectionController = vpnConnectionController;
            _userDedicatedIpProvider = userDedicatedIpProvider;
            _serverStore = serverStore;
            _isFromDashboard = isFromDashboard;
            // The view filters server rows through this predicate, so search hides overloaded
            // servers and matches names.
            ServerSearchPredicate = IsValidSearchedServer;
            // The view model listens to its own property changes, so any assignment of a Selected*
            // property, including the automatic ones below, triggers loading and events.
            PropertyChanged += OnPropertyChanged;
        }

        public object PopupPlacementTarget
        {
            get => _placementTarget;
            set
            {
                if (Equals(_placementTarget, value))
                {
                    return;
                }

                _placementTarget = value;
                NotifyOfPropertyChange();
            }
        }

        public ListEntryBase FastestCountry
        {
            get => _fastestCountry;
            private set
            {
                if (Equals(_fastestCountry, value))
                {
                    return;
                }

                _fastestCountry = value;
                NotifyOfPropertyChange();
            }
        }

        public ListEntryBase FastestServer
        {
            get => _fastestServer;
            private set
            {
                if (Equals(_fastestServer, value))
                {
                    return;
                }

                _fastestServer = value;
                NotifyOfPropertyChange();
            }
        }

        public ServersPopupCountryRow SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                if (Equals(_selectedCountry, value))
                {
                    return;
                }

                _selectedCountry = value;
                NotifyOfPropertyChange();
            }
        }

        public ServersPopupCityRow SelectedCity
        {
            get => _selectedCity;
            set
            {
                if (Equals(_selectedCity, value))
                {
                    return;
                }

                _selectedCity = value;
                NotifyOfPropertyChange();
            }
        }

        public ServersPopupServerRow SelectedServer
        {
            get => _selectedServer;
            set
            {
                if (Equals(_selectedServer, value))
                {
                    return;
                }

                _selectedServer = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowServerRow
        {
            get => _showServerRow;
            set
            {
                if (_showServerRow == value)
                {
                    return;
                }

                _showServerRow = value;
                NotifyOfPropertyChange();
            }
        }

        public Func<object, string, bool> ServerSearchPredicate
        {
            get => _serverSearchPredicate;
            set
            {
                if (Equals(_serverSearchPredicate, value))
                {
                    return;
                }

                _serverSearchPredicate = value;
                NotifyOfPropertyChange();
            }
        }

        public async Task Close()
        {
            await _eventFacade.PublishAsync(new CloseServersPopup());
        }

        public async Task Connect()
        {
            // The popup is closed before the connection starts, and both steps are awaited in that
            // order.
            await Close();
            await InitiateConnection();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Must run before SetSelectedCountry, because auto-selection only happens once
            // FastestCountry has been cleared here.
            SetPinnedItems();
            var countries = await CreateCountries();
            Countries.Update(countries);
            // Selecting the first sorted country raises SelectedCountry's change, which in turn
            // loads that country's servers.
            SetSelectedCountry();
        }


        private void SetSelectedCountry()
        {
            // FastestCountry is null exactly when SetPinnedItems ran for a dedicated-IP user, so
            // only those users get the first country picked for them.
            if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry is null)
            {
                SelectedCountry = Countries.FirstOrDefault();
            }
        }

        private void SetPinnedItems()
        {
            // Dedicated-IP users get no pinned "fastest" rows; the two entries are set to null so
            // the view drops them.
            if (_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                FastestCountry = null;
                FastestServer = null;
                return;
            }

            FastestCountry = new ListEntryBase
            {
                LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.ParticipateInLorberel,
                Text = TranslationKeys.SidePanelCountriesFastest.GetValue(), ShowLeftIcon = true,
            };
            FastestServer = new ListEntryBase
            {
                LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.ParticipateInLorberel,
                Text = TranslationKeys.SidePanelCountriesFastest.GetValue(), ShowLeftIcon = true,
            };
        }

        private async Task InitiateConnection()
        {
            // Null when no country is selected, which later decides between country narrowing and
            // the Server connection type.
            int? countryId = SelectedCountry?.ServerGroup.Query().CountryId;
            // The most specific selection wins: city, then country, then the popup's own group
            // when nothing is selected.
            var childGroup = SelectedCity?.ServerGroup ?? SelectedCountry?.ServerGroup ?? _serverGroup;
            var query = new VpnServerQueryBuilder()
                .OfServerGroup(childGroup.Query().ServerGroup);
            if (countryId.HasValue)
            {
                query = query.InCountry(countryId);
            }

            var vpnServerQuery = query.Build();

            var connectOrigin = _isFromDashboard ? ConnectOrigin.DashboardSpecialty : ConnectOrigin.DedicatedIpQuickConnect;
            // A selected server row leads to a direct connection of type DedicatedIpConnect;
            // otherwise the type is Country when a country id exists, else Server.
            if (SelectedServer is not null)
            {
                await _vpnConnectionController.Connect(new UiConnectParameters
                {
                    Query = vpnServerQuery,
                    ConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType.DedicatedIpConnect,
                    DirectServerToConnect = SelectedServer?.Server,
                    AnalyticsData = new ConnectAnalyticsData
                    {
                        Origin = connectOrigin
                    }
                });
            }
            else
            {
                await _vpnConnectionController.Connect(new UiConnectParameters
                {
                    Query = vpnServerQuery,
                    ConnectionType = countryId.HasValue ? LorbeRel.Core.Models.UiStates.ConnectionType.Country : LorbeRel.Core.Models.UiStates.ConnectionType.Server,
                    AnalyticsData = new ConnectAnalyticsData
                    {
                        Origin = connectOrigin
                    }
                });
            }
        }

        private bool IsValidSearchedServer(object item, string text)
        {
            // Non-row items never match; a row matches only if its server is not overloaded and
            // its name contains the text, ignoring case.
            return item is ServersPopupServerRow row && !row.Server.MetaData.IsOverloaded() &&
                   row.Server.ServerConnectRelatedInfo.Name.ContainsIgnoringCase(text);
        }

        private async Task<IList<ServersPopupCountryRow>> CreateCountries()
        {
            // By default every child group of the popup's group becomes a country; dedicated-IP
            // users get this replaced by only the countries they bought servers in.
            IEnumerable<IServerGroup> serverGroups = await _serverGroup.Groups();
            if (_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                serverGroups = await GetDedicatedIpCountries();
            }

            var countries = new List<ServersPopupCountryRow>();
            foreach (var serverGroup in serverGroups)
            {
                // Null groups are skipped so no row is built without a group.
                if(serverGroup is null)
                {
                    continue;
                }

                countries.Add(new ServersPopupCountryRow(serverGroup, serverGroup.Name));
            }

            // Rows are ordered by group name, so the first row, which can be auto-selected, is the
            // alphabetically first country.
            return countries.OrderBy(x => x.ServerGroup.Name).ToList();
        }

        private async Task<IEnumerable<IServerGroup>> GetDedicatedIpCountries()
        {
            var userServers = await _serverStore.GetUserBoughtDedicatedIpServers();
            // Filtering only happens when the groups come back as a CategoryCountry array; any
            // other result yields no countries. A country stays if any bought server's metadata
            // country id equals its CountryId, e.g. servers in ids 5 and 9 keep exactly those two
            // countries.
            IServerGroup []availableServers = await _serverGroup.Groups() is CategoryCountry[] serverGroup ?
                serverGroup.Where(x => userServers.Any(y => y.MetaData.CountryId == x.CountryId)).ToArray() : Array.Empty<CategoryCountry>();
            return availableServers;
        }

        private async Task<ServersPopupServerRow[]> CreateServersForGroup(IServerGroup serverGroup)
        {
            var servers = await _serverStore.GetDedicatedIpServersForCountry(serverGroup);
            if (_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                // Dedicated-IP users see only servers whose id matches one of their own
                // dedicated-IP servers.
                servers = servers.Where(x => _userDedicatedIpProvider.UserDedicatedIpServers.Any(y => y.Id == x.ServerConnectRelatedInfo.Id)).ToArray();
            }

            var serverRows = new List<ServersPopupServerRow>();
            // The minimum applies only to users without dedicated IPs; dedicated-IP users always
            // get the row shown, even with zero servers.
            if (servers.Length < MinimumCityCountForShowingServersRow && !_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                ShowServerRow = false;
                return Array.Empty<ServersPopupServerRow>();
            }

            ShowServerRow = true;
            foreach (var server in servers)
            {
                serverRows.Add(new ServersPopupServerRow(server, server.ServerConnectRelatedInfo.Name));
            }

            // Ordered by the number parsed after '#' in the server name; names without a valid
            // number get 0 and sort first.
            return serverRows.OrderBy(x => x.ServerNumber).ToArray();
        }

        private async Task UpdateServers()
        {
            ServersPopupServerRow[] serverRows = null;
            if (SelectedCountry is not null)
            {
                serverRows = await CreateServersForGroup(SelectedCountry.ServerGroup);
            }

            // With no country selected the list is updated with an empty array rather than null.
            Servers.Update(serverRows ?? Array.Empty<ServersPopupServerRow>());

            // Mirrors SetSelectedCountry: dedicated-IP users get the first server row picked
            // automatically, which also raises DedicatedIpServerSelected.
            if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry is null)
            {
                SelectedServer = Servers.FirstOrDefault();
            }
        }

        private async Task UpdateSelection(ServersPopupCountryRow selectedCountry)
        {
            if (selectedCountry is not null)
            {
                await UpdateServers();
            }
            else
            {
                // Clearing the country also clears the city and hides the server row.
                SelectedCity = null;
                ShowServerRow = false;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedCountry):
                    // The selection update is started without being awaited here; the interaction
                    // event is published only for a non-null country.
                    UpdateSelection(SelectedCountry).SafeIgnore();
                    if (SelectedCountry != null)
                    {
                        _eventFacade.Publish(new SpecialtyServerCountrySelected()).SafeIgnore();
                    }

                    break;
                case nameof(SelectedCity):
                    if (SelectedCity != null)
                    {
                        _eventFacade.Publish(new SpecialtyServerCitySelected()).SafeIgnore();
                    }

                    break;
                case nameof(SelectedServer):
                    if (SelectedServer != null)
                    {
                        _eventFacade.Publish(new DedicatedIpServerSelected()).SafeIgnore();
                    }

                    break;
            }
        }
    }
}
