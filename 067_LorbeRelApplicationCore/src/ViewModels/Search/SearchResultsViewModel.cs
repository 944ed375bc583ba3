/*
 * Holds the list of search results shown under the search box and keeps each result's connection
 * indicator in step with the VPN state. A SearchValueChangedMessage runs the text through
 * SearchServersFilter and regroups the results by kind into Elements. It then sets the no-results
 * and active flags, broadcasts them as a SearchStateMessage, and marks the matching country and
 * server rows from the current connection state. UiConnectionStateChanged notifications repeat
 * that marking step. A left click on a row resolves its item and asks it to connect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Common.Lists;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using IServerGroup = LorbeRel.Core.Interfaces.Servers.IServerGroup;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchResultsViewModel : Screen,
        IHandle<SearchValueChangedMessage>,
        IHandle<SearchControlMessage>,
        IEventHandler<UiConnectionStateChanged>,
        MediatR.INotificationHandler<UiConnectionStateChanged>
    {
        private readonly SearchServersFilter _filter;
        private readonly IEventFacade _eventFacade;
        private readonly Current<IServers> _servers;
        private readonly Current<ICountriesServerGroups> _countries;
        private readonly Current<ICitiesServerGroups> _cities;
        private readonly IDataContextService _dataContextService;
        private readonly IUiVpnConnection _uiVpnConnection;
        private SearchItemViewModel _selectedItem;
        private bool _searchActive;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private bool _noResultsFound;

        /// <summary>
        /// Get-only, so the view stays bound to one collection whose contents UpdateElements
        /// refreshes on each search.
        /// </summary>
        public BindableCollection<SearchItemViewModel> Elements { get; } = new BindableCollection<SearchItemViewModel>();

        public SearchResultsViewModel(IUiVpnConnection uiVpnConnection, SearchServersFilter filter,
            IEventFacade eventFacade, Current<IServers> servers, Current<ICountriesServerGroups> countries,
            Current<ICitiesServerGroups> cities, IDataContextService dataContextService)
        {
            _uiVpnConnection = uiVpnConnection;
            _filter = filter;
            _eventFacade = eventFacade;
            _servers = servers;
            _countries = countries;
            _cities = cities;
            _dataContextService = dataContextService;
        }

        public bool NoResultsFound
        {
            get => _noResultsFound;
            set => Set(ref _noResultsFound, value);
        }

        public SearchItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }

        public bool SearchActive
        {
            get => _searchActive;
            set => Set(ref _searchActive, value);
        }


        public async Task HandleAsync(SearchValueChangedMessage message, CancellationToken cancellationToken)
        {
            // Each Current wrapper is read at search time, so the latest server, country and city
            // data are used.
            var filtered = await _filter.Filter(_servers.Value(), _countries.Value(), _cities.Value(), message.SearchValue);

            UpdateElements(filtered);

            // Empty results count as "no results" only past three characters: "abcd" with no match
            // sets both flags true, while "abc" with no match leaves NoResultsFound false and
            // SearchActive false. The early return skips connection-state marking because there
            // are no rows to mark.
            if (message.SearchValue.Length > 3 && !Elements.Any())
            {
                NoResultsFound = true;
                SearchActive = true;
                await _eventFacade.PublishOnUIThreadAsync(new SearchStateMessage(SearchActive));
                return;
            }

            // Any result makes the panel active; an empty list from a short query marks it
            // inactive.
            SearchActive = Elements.Any();
            NoResultsFound = false;
            await _eventFacade.PublishOnUIThreadAsync(new SearchStateMessage(SearchActive));
            
            var state = await _uiVpnConnection.State();
            
            // Reset first, so a row marked by an earlier connection loses its state when the
            // connected server changed. Then only the country and server rows matching the current
            // connection are set; region rows are only ever reset.
            ResetStates();
            UpdateCountriesStates(state.ServerCountryCode(), state.State);
            UpdateServerStates(state.ServerName(), state.State);
        }

        // Search result item left click event handler
        public void Connect(object sender, MouseButtonEventArgs e)
        {
            _log.Debug($"Search result connect called on: {e?.OriginalSource}");

            // The item is resolved through the data-context service from the sender and the
            // click's original source; a null event argument passes null as the source.
            var element = _dataContextService.GetDataContextByElement<SearchItemViewModel>(sender, e?.OriginalSource);

            if (element == null)
            {
                _log.Error("Search result connectable item not found.");
                return;
            }
            
            _log.Debug($"Search result connectable item retrieved: {element}");
            
            // The returned task is not awaited, so the click handler returns immediately.
            element.Connect();
        }

        public async Task HandleAsync(SearchControlMessage message, CancellationToken cancellationToken)
        {
            // SearchControlMessage is accepted but needs no action here.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Applies the same reset-then-mark sequence as after a search, using the connection state
        /// carried by the notification.
        /// </summary>
        public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
        {
            ResetStates();
            UpdateCountriesStates(notification.State.ServerCountryCode(), notification.State.State);
            UpdateServerStates(notification.State.ServerName(), notification.State.State);
            
            await Task.CompletedTask;
        }

        private void ResetStates()
        {
            // Only rows not already Disconnected are assigned.
            Elements.Where(el => el.State != VpnState.Disconnected)
                .ForEach(el => el.State = VpnState.Disconnected);
        }
        private void UpdateServerStates(string serverName, VpnState state)
        {
            // Server rows match on name, ignoring case; for example, a connection to "ch#4" marks
            // a row named "CH#4".
            Elements.Where(el => el is SearchServerResultViewModel s && s.Name.EqualsIgnoringCase(serverName))
                .ForEach(el => el.State = state);
        }
        private void UpdateCountriesStates(string countryCode, VpnState state)
        {
            // Group rows match on country code, ignoring case; a group row without a matching code
            // keeps the Disconnected state from the reset.
            Elements.Where(el => el is SearchGroupResultViewModel cmr && cmr.CountryCode.EqualsIgnoringCase(countryCode))
                .ForEach(el => el.State = state);
        }
        
        private void UpdateElements(IEnumerable<SearchItemViewModel> searchResults)
        {
            // Materialised once because the filter returns deferred sequences that create view
            // models during enumeration; enumerating three times would otherwise build new
            // instances each time.
            var searchList = searchResults.ToList();
            var orderedList = new List<SearchItemViewModel>();
            // Countries come first, then regions, then servers, and each block keeps the filter's
            // name order; for example, filtered [Berlin (region), Germany (country)] becomes
            // [Germany, Berlin].
            orderedList.AddRange(searchList.Where(x => x is SearchGroupResultViewModel).ToList());
            orderedList.AddRange(searchList.Where(x => x is SearchRegionResultViewModel).ToList());
            orderedList.AddRange(searchList.Where(x => x is SearchServerResultViewModel).ToList());
            
            Elements.Update(orderedList);
        }
    }
}
