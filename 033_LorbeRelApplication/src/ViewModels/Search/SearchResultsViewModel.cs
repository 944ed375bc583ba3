/*
 * Runs server searches and keeps their results in step with the VPN connection. Each
 * SearchValueChanged message runs the filter over the current servers, countries and cities,
 * orders the matches and publishes a SearchState. The connection state is then re-applied to the
 * new results. Each VpnConnectionStateChanged notification re-applies the state in the same way,
 * by resetting every element to Disconnected and then marking the country group and server result
 * that match. Connect turns a mouse click into a call on the clicked item's own Connect.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Common.Lists;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LorbeRel.Application.ViewModels.Search;

/// <summary>
/// Represents the view model for the search results.
/// </summary>
public class SearchResultsViewModel : Screen,
    ISubscribedUiEventHandler<SearchValueChanged>,
    ISubscribedEventHandler<VpnConnectionStateChanged>
{
    private readonly ILogger _log;
    private readonly SearchServersFilter _filter;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// The three data sources are read through Value() on every search, so each filter runs against
    /// the data current at that moment.
    /// </summary>
    private readonly Current<IServers> _servers;
    private readonly Current<ICountriesServerGroups> _countries;
    private readonly Current<ICitiesServerGroups> _cities;
    private readonly IDataContextService _dataContextService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private bool _isFromDashboard;
    private bool _noResultsFound;
    private SearchItemViewModel _selectedItem;
    private bool _searchActive;

    /// <summary>
    /// Copied onto the clicked item in Connect just before it connects, so the item can choose the
    /// dashboard or search analytics origin.
    /// </summary>
    public bool IsFromDashboard
    {
        get => _isFromDashboard;
        set
        {
            if (_isFromDashboard == value)
            {
                return;
            }

            _isFromDashboard = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets the collection of search results.
    /// </summary>
    public BindableCollection<SearchItemViewModel> Elements { get; } = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchResultsViewModel"/> class.
    /// </summary>
    public SearchResultsViewModel(
        SearchServersFilter filter,
        IEventFacade eventFacade,
        Current<IServers> servers,
        Current<ICountriesServerGroups> countries,
        Current<ICitiesServerGroups> cities,
        IDataContextService dataContextService,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<SearchResultsViewModel> log)
    {
        _filter = filter;
        _eventFacade = eventFacade;
        _servers = servers;
        _countries = countries;
        _cities = cities;
        _dataContextService = dataContextService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _log = log;
    }

    /// <summary>
    /// Gets or sets a value indicating whether no results were found.
    /// </summary>
    public bool NoResultsFound
    {
        get => _noResultsFound;
        set
        {
            if (_noResultsFound == value)
            {
                return;
            }

            _noResultsFound = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    public SearchItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (Equals(_selectedItem, value))
            {
                return;
            }

            _selectedItem = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the search is active.
    /// </summary>
    public bool SearchActive
    {
        get => _searchActive;
        set
        {
            if (_searchActive == value)
            {
                return;
            }

            _searchActive = value;
            NotifyOfPropertyChange();
        }
    }

    public async Task Handle(
        SearchValueChanged message,
        CancellationToken cancellationToken)
    {
        // Elements is refreshed before the length check, so an empty result also clears the list.
        UpdateElements(await _filter.Filter(_servers.Value(), _countries.Value(), _cities.Value(), message.SearchValue));
        // The no-results flag needs more than three characters. For example, "abcd" with no
        // matches sets NoResultsFound and SearchActive to true, while "abc" with no matches takes
        // the else branch and leaves both false.
        if (message.SearchValue.Length > 3 && !Elements.Any())
        {
            NoResultsFound = true;
            SearchActive = true;
            await _eventFacade.PublishOnUIThreadAsync(
                new SearchState(SearchActive));
        }
        else
        {
            // The search counts as active only when something matched; a SearchState is published
            // either way.
            SearchActive = Elements.Any();
            NoResultsFound = false;
            await _eventFacade.PublishOnUIThreadAsync(
                new SearchState(SearchActive));
            // The live connection state is re-applied after every filter, so freshly built result
            // items reflect the server or country already in use.
            var state = _vpnConnectionStateService.CurrentState;
            ResetStates();
            UpdateCountriesStates(state.ServerCountryCode(), state.State);
            UpdateServerStates(state.ServerName(), state.State);
        }
    }

    /// <summary>
    /// Connects the view model's element.
    /// </summary>
    public void Connect(object sender, MouseButtonEventArgs e)
    {
        // The click event is published fire-and-forget, before the lookup, so it is sent even when
        // no item is found.
        _eventFacade.Publish(new ConnectToSearchResultClicked()).SafeIgnore();
        _log.LogDebug("Search result connect called on: {originalSource}", e?.OriginalSource);
        // The item is found through the data context of the sender or of the element actually
        // clicked. When e is null, null is passed as the source.
        var vpnSidepanelElement = _dataContextService
            .GetDataContextByElement<SearchItemViewModel>(
                sender,
                e?.OriginalSource);
        if (vpnSidepanelElement is null)
        {
            _log.LogError("Search result connectable item not found.");
            return;
        }

        _log.LogDebug("Search result connectable item retrieved: {searchItem}", vpnSidepanelElement);
        vpnSidepanelElement.IsFromDashboard = IsFromDashboard;
        // The returned task is not awaited. A second click while connecting is dropped by the
        // item's own in-progress check.
        vpnSidepanelElement.Connect();
    }

    /// <summary>
    /// Resets first and then applies the new state, so a server or country that is no longer
    /// connected goes back to Disconnected.
    /// </summary>
    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
    {
        ResetStates();
        UpdateCountriesStates(notification.State.ServerCountryCode(), notification.State.State);
        UpdateServerStates(notification.State.ServerName(), notification.State.State);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Only elements not already Disconnected are touched, so unchanged items raise no property
    /// change.
    /// </summary>
    private void ResetStates()
    {
        Elements
            .Where(el =>
                el.State != LorbeRel.Core.Models.Vpn.VpnState.Disconnected)
            .ForEach(el =>
            {
                el.State = LorbeRel.Core.Models.Vpn.VpnState.Disconnected;
            });
    }

    /// <summary>
    /// Matches server results by name, ignoring case, and every match gets the state. Group and
    /// region results are skipped by the type test.
    /// </summary>
    private void UpdateServerStates(string serverName, LorbeRel.Core.Models.Vpn.VpnState state)
    {
        Elements
            .Where(el =>
                el is SearchServerResultViewModel server &&
                server.Name.EqualsIgnoringCase(serverName))
            .ForEach(el =>
            {
                el.State = state;
            });
    }

    /// <summary>
    /// Country groups are matched by country code, ignoring case. Region results never receive a
    /// state here, so they stay Disconnected after a reset.
    /// </summary>
    private void UpdateCountriesStates(string countryCode, LorbeRel.Core.Models.Vpn.VpnState state)
    {
        Elements
            .Where(el =>
                el is SearchGroupResultViewModel group &&
                group.CountryCode.EqualsIgnoringCase(countryCode))
            .ForEach(el =>
            {
                el.State = state;
            });
    }

    /// <summary>
    /// Groups results by type, countries first, then regions, then servers, keeping the filter's
    /// order within each type. For example, [server A, country B, region C] becomes [B, C, A]. An
    /// item of any other SearchItemViewModel subtype is left out.
    /// </summary>
    private void UpdateElements(IEnumerable<SearchItemViewModel> searchResults)
    {
        List<SearchItemViewModel> newItems = searchResults.ToList();
        List<SearchItemViewModel> orderedItems = new();
        orderedItems.AddRange(newItems.Where(x => x is SearchGroupResultViewModel));
        orderedItems.AddRange(newItems.Where(x => x is SearchRegionResultViewModel));
        orderedItems.AddRange(newItems.Where(x => x is SearchServerResultViewModel));

        Elements.Update(orderedItems);
    }
}
