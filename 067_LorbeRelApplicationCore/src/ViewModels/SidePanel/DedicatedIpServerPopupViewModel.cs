/*
 * Drives a popup that lets the user pick a country, and optionally one of that country's dedicated
 * IP servers, and then connect. On activation the child groups of the injected server group become
 * country rows, sorted by name. Setting SelectedCountry starts a background load of that country's
 * servers from the server store, and the same load decides whether the server row is shown.
 * Connect closes the popup by publishing a message, then builds a server query from the narrowest
 * selection and passes the chosen server as a direct target when there is one.
 */
using LorbeRel.Application.Services.Servers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class DedicatedIpServerPopupViewModel : ServerPopup
    {
        /// <summary>
        /// Compared against the number of servers in the selected country. With fewer servers than
        /// this, the server row is hidden and the list is left empty.
        /// </summary>
        private const int MinimumCityCountForShowingServersRow = 2;

        /// <summary>
        /// Its child groups become the country rows. It is also the group queried when neither a
        /// city nor a country is selected.
        /// </summary>
        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ServerStore _serverStore;

        private ServersPopupCityRow _selectedCity;
        private ServersPopupCountryRow _selectedCountry;
        private ServersPopupServerRow _selectedServer;
        private object _popupPlacementTarget;
        private bool _showServerRow;
        private Func<object, string, bool> _serverSearchPredicate;

        /// <summary>
        /// Represents the "fastest server near me" country entry.
        /// </summary>
        public ListEntryBase FastestCountry { get; } = new()
        {
            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Autoselect,
            Text = TranslationKeys.FastestServerUpperCase.GetValue(),
            ShowLeftIcon = true
        };

        /// <summary>
        /// Represents the "fastest server near me" entry that can be used to speed up connection.
        /// </summary>
        public ListEntryBase FastestServer { get; } = new()
        {
            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Autoselect,
            Text = TranslationKeys.FastestServerUpperCase.GetValue(),
            ShowLeftIcon = true
        };

        /// <summary>
        /// Observable collection of countries to display in the popup(the list preceding the cities).
        /// </summary>
        public BindableCollection<ServersPopupCountryRow> Countries { get; } = new();

        /// <summary>
        /// Observable collection of servers to display in the popup for a specified city.
        /// </summary>
        public BindableCollection<ServersPopupServerRow> Servers { get; } = new();

        /// <summary>
        /// Initializes new instance of <see cref="DedicatedIpServerPopupViewModel"/>.
        /// </summary>
        public DedicatedIpServerPopupViewModel(
            object placementTarget,
            IServerGroup serverGroup,
            IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection,
            ServerStore serverStore)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _serverStore = serverStore;
            // The search predicate is set at construction, but a view can still replace it through
            // the property setter.
            ServerSearchPredicate = IsValidSearchedServer;
        }

        /// <summary>
        /// Element the popup is placed against.
        /// </summary>
        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        /// <summary>
        ///  Store selected country
        /// </summary>
        public ServersPopupCountryRow SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                Set(ref _selectedCountry, value);
                // The returned task is discarded, so the setter returns before the server list is
                // refreshed. A later selection can start another load while an earlier one is
                // still running.
                _ = UpdateSelection(value);
            }
        }

        /// <summary>
        /// Store selected city
        /// </summary>
        public ServersPopupCityRow SelectedCity
        {
            get => _selectedCity;
            set => Set(ref _selectedCity, value);
        }

        /// <summary>
        /// Store selected server
        /// </summary>
        public ServersPopupServerRow SelectedServer
        {
            get => _selectedServer;
            set => Set(ref _selectedServer, value);
        }

        /// <summary>
        /// Whether the server row is shown for the selected country
        /// </summary>
        public bool ShowServerRow
        {
            get => _showServerRow;
            set => Set(ref _showServerRow, value);
        }

        /// <summary>
        /// Text search predicate
        /// </summary>
        public Func<object, string, bool> ServerSearchPredicate
        {
            get => _serverSearchPredicate;
            set => Set(ref _serverSearchPredicate, value);
        }

        /// <summary>
        /// Closes the popup.
        /// </summary>
        public void Close() =>
            _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage(), nameof(Close));

        /// <summary>
        /// Closes the popup and connects to the current selection.
        /// </summary>
        public async Task Connect()
        {
            // Close publishes the close message without awaiting it, so the connection starts
            // without waiting for the popup to close.
            Close();
            await InitiateConnection();
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken) =>
            Countries.Update(await CreateCountries());

        private async Task InitiateConnection()
        {
            // Read from the country group's own query. It is null when no country is selected.
            int? selectedCountryId = SelectedCountry?.ServerGroup.Query().CountryId;
            // The narrowest selection wins: city first, then country, then the popup's root group.
            IServerGroup serverGroupForQuery = SelectedCity?.ServerGroup ??
                                               SelectedCountry?.ServerGroup ?? 
                                               _serverGroup;

            VpnServerQueryBuilder queryBuilder = new VpnServerQueryBuilder()
                .OfServerGroup(serverGroupForQuery.Query().ServerGroup);

            // For example, if the selected country's query reports CountryId 7 and no city is
            // selected, the query uses that country's server group and is restricted to country 7.
            if (selectedCountryId != null)
            {
                queryBuilder = queryBuilder.InCountry((int)selectedCountryId);
            }

            VpnServerQuery query = queryBuilder.Build();
            // With a server picked, it is passed as a direct target and the type is
            // RecentConnection. Otherwise the type is Country when a country id exists and City
            // when it does not, so an empty selection gives City with the root group.
            if (SelectedServer != null)
            {
                await _uiVpnConnection.Connect(new UiConnectParameters
                {
                    Query = query,
                    ConnectionType = ConnectionType.RecentConnection,
                    DirectServerToConnect = SelectedServer?.Server,
                    AnalyticsData = new AnalyticsData
                    {
                        ConnectionAnalyticType = ConnectionAnalyticType.DedicatedIpServerPopup
                    }
                });
            }
            else
            {
                await _uiVpnConnection.Connect(new UiConnectParameters
                {
                    Query = query,
                    ConnectionType = selectedCountryId is null
                        ? ConnectionType.City
                        : ConnectionType.Country,
                    AnalyticsData = new AnalyticsData
                    {
                        ConnectionAnalyticType = ConnectionAnalyticType.DedicatedIpServerPopup
                    }
                });
            }
        }

        /// <summary>
        /// Accepts only server rows that are not overloaded and whose name contains the typed text,
        /// ignoring case. Country rows and any other item types are rejected.
        /// </summary>
        private bool IsValidSearchedServer(object item, string text) =>
            item is ServersPopupServerRow server &&
            !server.Server.MetaData.IsOverloaded() &&
            server.Server.ServerConnectRelatedInfo.Name.ContainsIgnoringCase(text);

        /// <summary>
        /// Null child groups are skipped. The rest become rows labelled with the group name and are
        /// ordered by that name.
        /// </summary>
        private async Task<IList<ServersPopupCountryRow>> CreateCountries()
        {
            IServerGroup[] groups = await _serverGroup.Groups();
            var countriesRows = new List<ServersPopupCountryRow>();
            foreach (IServerGroup group in groups)
            {
                if (group != null)
                {
                    countriesRows.Add(new ServersPopupCountryRow(group, group.Name));
                }
            }

            return countriesRows.OrderBy(x => x.ServerGroup.Name).ToList();
        }

        private async Task<ServersPopupServerRow[]> CreateServersForGroup(IServerGroup serverGroup)
        {
            ServerDescription[] servers = await _serverStore.GetDedicatedIpServersForCountry(serverGroup);

            var serverRows = new List<ServersPopupServerRow>();
            // For example, a country with one server returns an empty array and hides the row.
            // With three servers numbered 12, 3 and 7 after '#', the rows come back in the order
            // 3, 7, 12.
            if (servers.Length < MinimumCityCountForShowingServersRow)
            {
                ShowServerRow = false;
                return Array.Empty<ServersPopupServerRow>();
            }

            // ShowServerRow is set here as a side effect, so the caller gets both the rows and
            // their visibility from this one call.
            ShowServerRow = true;
            foreach (ServerDescription server in servers)
            {
                serverRows.Add(new ServersPopupServerRow(server, server.ServerConnectRelatedInfo.Name));
            }

            return serverRows.OrderBy(x => x.ServerNumber).ToArray();
        }

        private async Task UpdateServers()
        {
            ServersPopupServerRow[] servers = null;
            // With no country selected, the list is replaced by an empty array rather than left
            // unchanged.
            if (SelectedCountry != null)
            {
                servers = await CreateServersForGroup(SelectedCountry.ServerGroup);
            }

            Servers.Update(servers ?? Array.Empty<ServersPopupServerRow>());
        }

        /// <summary>
        /// Clearing the country also clears the city and hides the server row, but leaves the
        /// Servers collection and SelectedServer as they were.
        /// </summary>
        private async Task UpdateSelection(ServersPopupCountryRow selectedCountry)
        {
            if (selectedCountry is not null)
            {
                await UpdateServers();
            }
            else
            {
                SelectedCity = null;
                ShowServerRow = false;
            }
        }
    }
}
