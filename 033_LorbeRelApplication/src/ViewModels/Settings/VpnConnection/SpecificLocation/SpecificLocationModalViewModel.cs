using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Services.Servers;
using Microsoft.Extensions.Options;
using LorbeRel.Service.Contracts.Models.Settings;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Enums;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;

public sealed class SpecificLocationModalViewModel : Caliburn.Micro.Screen, ISearchResultViewModel
{
    /// <summary>
    /// Fixed identifiers passed to the UI event calls; the reference value goes with every event
    /// from this screen, and the parent item is used only by the shown event.
    /// </summary>
    private const string AnalyticsParentItem = "preferred_location";
    private const string AnalyticsReference = "choose_specific_location";
    private const string AnalyticsSearchLocationsItem = "search_locations";
    private const string AnalyticsLocationCategoryItem = "location_category";
    private const string AnalyticsCountryValue = "country";
    private const string AnalyticsObfuscatedValue = "obfuscated";
    private const string AnalyticsDoubleVpnValue = "double_vpn";
    private const string AnalyticsOnionOverVpnValue = "onion_over_vpn";
    private const string AnalyticsSortLocationsItem = "sort_locations";
    private const string AnalyticsPopularityValue = "popularity";
    private const string AnalyticsAToZValue = "a_to_z";
    private const string AnalyticsSelectLocationItem = "select_location";
    private const string AnalyticsClose = "close";
    /// <summary>
    /// Interface-qualified name used for change notifications, so listeners on the explicitly
    /// implemented ISearchResultViewModel.Value hear about every SearchText change.
    /// </summary>
    private const string SearchResultValuePropertyName = "LorbeRel.Application.ViewModels.Search.ISearchResultViewModel.Value";

    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IServerListSearchComparableProvider _serverListSearchComparableProvider;
    private readonly ILogger<SpecificLocationModalViewModel> _logger;
    private readonly IBridaLiaUiEvents _uiEvents;

    private string _searchText = string.Empty;
    /// <summary>
    /// Limits the search-bar click event to once per activation; OnActivateAsync resets it.
    /// </summary>
    private bool _isSearchClickReported;
    private IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>? _selectedItem;
    private bool _isSearching;
    /// <summary>
    /// ChosenLocation is set only by SelectLocation during the current activation, while
    /// SavedLocation holds what was persisted when the screen opened; both are cleared on each
    /// activation.
    /// </summary>
    private SpecificLocationChoice? _chosenLocation;
    private SpecificLocationChoice? _savedLocation;

    public SpecificLocationConnectionTargetGroupedObservableCollection Data { get; }

    public IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>? SelectedItem
    {
        get => _selectedItem;
        set
        {
            // Skips the change notification when the same group, or an equal one, is assigned
            // again.
            if (Equals(_selectedItem, value))
            {
                return;
            }

            _selectedItem = value;
            NotifyOfPropertyChange();
        }
    }

    public SpecificLocationSortViewModel Sort { get; }

    public ICurrentServerConnectedRepository CurrentServerConnectedRepository { get; }

    public NoResultsFoundViewModel NoResultsFoundViewModel { get; }

    public IAsyncRelayCommand<IConnectionTarget> SelectLocationCommand { get; }

    public IAsyncRelayCommand<IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>> TabSelectedCommand { get; }

    public IAsyncRelayCommand ClearSearchCommand { get; }

    public IAsyncRelayCommand SearchClickedCommand { get; }

    public string SearchText
    {
        get => _searchText;
        set
        {
            if (string.Equals(_searchText, value, StringComparison.Ordinal))
            {
                return;
            }

            // The filter and selected tab are updated before SearchText itself is notified, so
            // SearchText listeners already see the filtered Data.
            _searchText = value;
            NotifyOfPropertyChange(SearchResultValuePropertyName);
            OnSearchTextChanged();
            NotifyOfPropertyChange(nameof(SearchText));
        }
    }

    public bool IsSearching
    {
        get => _isSearching;
        private set
        {
            if (_isSearching == value)
            {
                return;
            }

            _isSearching = value;
            NotifyOfPropertyChange();
        }
    }

    public SpecificLocationChoice? ChosenLocation
    {
        get => _chosenLocation;
        private set
        {
            if (_chosenLocation == value)
            {
                return;
            }

            _chosenLocation = value;
            NotifyOfPropertyChange();
        }
    }

    public SpecificLocationChoice? SavedLocation
    {
        get => _savedLocation;
        private set
        {
            if (_savedLocation == value)
            {
                return;
            }

            _savedLocation = value;
            NotifyOfPropertyChange();
        }
    }

    string ISearchResultViewModel.Value
    {
        get => SearchText;
        set
        {
            // The getter returns SearchText, so this compares against the current text; the
            // assignment goes through the SearchText setter and therefore applies the filter too.
            if (string.Equals(((ISearchResultViewModel)this).Value, value, StringComparison.Ordinal))
            {
                return;
            }

            SearchText = value;
            NotifyOfPropertyChange(SearchResultValuePropertyName);
        }
    }

    /// <summary>
    /// Search counts as active exactly while this screen is active.
    /// </summary>
    bool ISearchResultViewModel.IsSearchActive => IsActive;

    IAsyncRelayCommand ISearchResultViewModel.ClearValueAndFocusCommand => ClearSearchCommand;

    public SpecificLocationModalViewModel(
        ICommandFactory commandFactory,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        SpecificLocationConnectionTargetGroupedObservableCollection data,
        SpecificLocationSortViewModel sort,
        ICurrentServerConnectedRepository currentServerConnectedRepository,
        IServerListSearchComparableProvider serverListSearchComparableProvider,
        ICountryIdentitiesProvider countryIdentitiesProvider,
        ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ITranslationProvider translationProvider,
        ILogger<SpecificLocationModalViewModel> logger,
        IBridaLiaUiEvents uiEvents)
    {
        _preferredLocationSettings = preferredLocationSettings;
        _serverListSearchComparableProvider = serverListSearchComparableProvider;
        _logger = logger;
        _uiEvents = uiEvents;

        Data = data;
        Sort = sort;
        CurrentServerConnectedRepository = currentServerConnectedRepository;

        // Starts on the first tab, or null if Data is empty; OnActivateAsync replaces this with
        // the saved location's tab.
        SelectedItem = Data.FirstOrDefault();

        Sort.SortChanged += OnSortChanged;

        SelectLocationCommand = commandFactory.Create<IConnectionTarget>(nameof(SelectLocationCommand), SelectLocation);
        TabSelectedCommand = commandFactory.Create<IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>>(
            nameof(TabSelectedCommand),
            TabSelected);
        ClearSearchCommand = commandFactory.Create(nameof(ClearSearchCommand), ClearSearch);
        SearchClickedCommand = commandFactory.Create(nameof(SearchClickedCommand), SearchClicked);

        // The no-results view model receives this screen as its search source, and ConductWith
        // ties its activation, deactivation and closing to this screen's lifecycle.
        NoResultsFoundViewModel = new NoResultsFoundViewModel(
            commandFactory,
            this,
            countryIdentitiesProvider,
            locationNameTranslator,
            featureConfig,
            translationProvider);
        NoResultsFoundViewModel.ConductWith(this);
    }

    public async Task Close()
    {
        // The close event is reported before closing, whether or not the close then goes ahead.
        _uiEvents.ItemClicked(
            AnalyticsReference,
            AnalyticsClose,
            UIItemType.ButtonMainMenu);
        await TryCloseAsync();
    }

    /// <summary>
    /// Reports a category click only for tabs whose type maps to a known group; a null tab or any
    /// other group type sends nothing.
    /// </summary>
    private Task TabSelected(IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>? tab, CancellationToken cancellationToken)
    {
        if (tab is not null)
        {
            var analyticsValue = ToAnalyticsValue(ToServerGroup(tab));
            if (analyticsValue is not null)
            {
                _uiEvents.ItemClicked(
                    AnalyticsReference,
                    AnalyticsLocationCategoryItem,
                    UIItemType.ButtonMainMenu,
                    analyticsValue);
            }
        }

        return Task.CompletedTask;
    }

    private Task SearchClicked(CancellationToken cancellationToken)
    {
        // Later clicks in the same activation send nothing.
        if (!_isSearchClickReported)
        {
            _isSearchClickReported = true;
            _uiEvents.ItemClicked(
                AnalyticsReference,
                AnalyticsSearchLocationsItem,
                UIItemType.SearchBar);
        }

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _uiEvents.ItemShown(
            AnalyticsParentItem,
            AnalyticsReference,
            UIItemType.Menu);

        // Earlier choices are cleared before the awaited read, so stale values are not visible
        // while the settings load.
        _isSearchClickReported = false;
        ChosenLocation = null;
        SavedLocation = null;
        Sort.UpdateSelectedOptions();
        var savedState = await ReadSavedLocation();
        SavedLocation = savedState.Selection;
        SelectedItem = savedState.Group;
        // The base activation runs last, so IsActive, and with it IsSearchActive, turns true only
        // after the saved tab is selected.
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Returns the saved choice together with the tab to select. If the fastest option was chosen,
    /// the choice is null and the first tab is used. If not, and the query's group is DoubleVpn and
    /// Data holds a DoubleVpnGroup, the result is a choice of DoubleVpn with the query's country
    /// and city IDs, plus that tab. When no tab matches the query's group, the choice is null and
    /// the first tab is used.
    /// </summary>
    private async Task<(SpecificLocationChoice? Selection, IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> Group)>
        ReadSavedLocation()
    {
        try
        {
            var query = await _preferredLocationSettings.GetPreferredLocationQuery();
            var isFastestChosen = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();
            var group = isFastestChosen
                ? null
                : Data.FirstOrDefault(x => ToServerGroup(x) == query.ServerGroup);
            var choice = group is not null
                ? new SpecificLocationChoice(query.ServerGroup, query.CountryId, query.CityId)
                : null;
            var selection = group ?? Data.FirstOrDefault();

            return (choice, selection);
        }
        catch (Exception exception)
        {
            // Any failure while reading settings is logged and treated as having no saved
            // location.
            _logger.LogError(exception, "Failed to read the saved preferred location");
            return (null, Data.FirstOrDefault());
        }
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Clearing the text also resets the filter, so the next opening shows the unfiltered list.
        SearchText = string.Empty;
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    private void OnSortChanged(object? sender, SortOptionPopoverItem option)
    {
        // Sort types outside the mapping are reported with a null value; the event is sent before
        // Data is re-sorted.
        _uiEvents.ItemClicked(
            AnalyticsReference,
            AnalyticsSortLocationsItem,
            UIItemType.ButtonMainMenu,
            ToAnalyticsValue(option.Type));
        Data.SortItems();
    }

    private void OnSearchTextChanged()
    {
        // Whitespace-only text counts as empty, so "   " yields an empty filter and IsSearching
        // false; any other text is used unchanged, surrounding spaces included.
        var inputValue = string.IsNullOrWhiteSpace(SearchText) ? string.Empty : SearchText;

        _serverListSearchComparableProvider.IsSearchInputEmpty = inputValue.Length == 0;
        Data.Filter = inputValue;

        IsSearching = inputValue.Length > 0;

        // Every filter change moves the selection back to the first remaining group, or null if
        // none remain.
        SelectedItem = Data.FirstOrDefault();
    }

    private Task ClearSearch(CancellationToken cancellationToken)
    {
        SearchText = string.Empty;
        return Task.CompletedTask;
    }

    private async Task SelectLocation(IConnectionTarget? target, CancellationToken cancellationToken)
    {
        // A null target is ignored, and the screen stays open.
        if (target is null)
        {
            return;
        }

        // Targets that ToChoice cannot map are logged by type name only, and the screen stays
        // open.
        var choice = SpecificLocationChoices.ToChoice(target);
        if (choice is null)
        {
            _logger.LogWarning("{Target} cannot be the preferred location", target.GetType().Name);
            return;
        }

        // ChosenLocation is set before the close, so it already holds the pick when the screen
        // closes; a null country code is reported as an empty string.
        ChosenLocation = choice;
        _uiEvents.ItemClicked(
            AnalyticsReference,
            AnalyticsSelectLocationItem,
            UIItemType.ButtonList,
            choice.CountryCode ?? string.Empty);
        await TryCloseAsync();
    }

    /// <summary>
    /// Only popularity and A to Z have analytics values; any other sort type maps to null.
    /// </summary>
    private static string? ToAnalyticsValue(ServerListSortType type)
        => type switch
        {
            ServerListSortType.Popularity => AnalyticsPopularityValue,
            ServerListSortType.AToZ => AnalyticsAToZValue,
            _ => null
        };

    /// <summary>
    /// The Tor group is reported with the onion-over-VPN value; a null or unmapped group gives
    /// null.
    /// </summary>
    private static string? ToAnalyticsValue(ServerGroup? group)
        => group switch
        {
            ServerGroup.Country => AnalyticsCountryValue,
            ServerGroup.Obfuscated => AnalyticsObfuscatedValue,
            ServerGroup.DoubleVpn => AnalyticsDoubleVpnValue,
            ServerGroup.Tor => AnalyticsOnionOverVpnValue,
            _ => null
        };

    /// <summary>
    /// Maps a tab by its runtime type, and is used both for analytics and for matching the saved
    /// query in ReadSavedLocation; any other group type maps to null.
    /// </summary>
    private static ServerGroup? ToServerGroup(IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> tab)
        => tab switch
        {
            CountryGroup => ServerGroup.Country,
            ObfuscatedGroup => ServerGroup.Obfuscated,
            DoubleVpnGroup => ServerGroup.DoubleVpn,
            OnionOverVpnGroup => ServerGroup.Tor,
            _ => null
        };
}
