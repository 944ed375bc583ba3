/*
 * Caliburn.Micro screen behind the server list search view. Once startup finishes, it listens to
 * the shared search view model. Each text change re-filters Data, resets the selected group to the
 * first one and sends search analytics. Focus changes show or hide the overlay. Three banner-open
 * flags are loaded from a scoped settings store during initialization, and the Save methods
 * persist only their closed state. Tab clicks are deduplicated by group type before tab state is
 * notified and analytics are sent. Connecting is delegated to the helper along with whether the
 * search box is empty.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList
{
    public class SearchServerListViewModel : Screen, IAfterStartup
    {
        /// <summary>
        /// Used with the "BannerState" prefix in the constructor, so every banner read and write
        /// goes through that scoped settings instance.
        /// </summary>
        private const string SettingsKey = "local";
        private readonly IOverlay _overlay;
        private readonly ISearchResultViewModel _searchResultViewModel;
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly ISearchServerListViewModelAnalytics _searchServerListViewModelAnalytics;
        private readonly ILogger<SearchServerListViewModel> _logger;
        private readonly IServerListSearchComparableProvider _serverListSearchComparableProvider;
        private readonly ICurrentServerConnectedRepository _currentServerConnectedRepository;
        private readonly ISettings _settings;
        private IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> _selectedItem;
        /// <summary>
        /// Starts as CountryGroup, so a first click on a CountryGroup tab counts as a repeat and
        /// sends no analytics.
        /// </summary>
        private Type _lastTabItemClicked = typeof(CountryGroup);
        /// <summary>
        /// All banners start open; LoadBannerState overrides these from stored closed flags during
        /// initialization.
        /// </summary>
        private bool _isObfuscatedBannerOpen = true;
        private bool _isDoubleBannerOpen = true;
        private bool _isOnionBannerOpen = true;

        public SearchServerListViewModel(ICommandFactory commandFactory,
            SearchConnectionTargetGroupedObservableCollection data,
            ServerListDataTemplateSelector listItemsDataTemplateSelector,
            IBridaLiaAnalytics bridaLiaAnalytics,
            ISearchServerListViewModelAnalytics searchServerListViewModelAnalytics,
            IOverlay overlay,
            ILogger<SearchServerListViewModel> logger,
            ISearchResultViewModel searchResultViewModel,
            NoResultsFoundViewModel noResultsFoundViewModel,
            SearchMeshnetTabState searchMeshnetTabState,
            SearchDedicatedIpTabState dedicatedIpTabState,
            SearchDedicatedServerTabState dedicatedServerTabState,
            ServerListSortViewModel serverListSortViewModel,
            IServerListSearchComparableProvider serverListSearchComparableProvider,
            ICurrentServerConnectedRepository currentServerConnectedRepository,
            ISearchServerListViewModelHelper searchServerListViewModelHelper,
            ISettings settings)
        {
            Data = data;
            // Null when the collection is empty; the search handlers later reset it the same way.
            SelectedItem = data.FirstOrDefault();
            ListItemsDataTemplateSelector = listItemsDataTemplateSelector;
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _searchServerListViewModelAnalytics = searchServerListViewModelAnalytics;
            _overlay = overlay;
            _logger = logger;
            _searchResultViewModel = searchResultViewModel;
            NoResultsFoundViewModel = noResultsFoundViewModel;
            DedicatedIpTabState = dedicatedIpTabState;
            DedicatedServerTabState = dedicatedServerTabState;
            ServerListSortViewModel = serverListSortViewModel;
            _serverListSearchComparableProvider = serverListSearchComparableProvider;
            _currentServerConnectedRepository = currentServerConnectedRepository;
            MeshnetTabState = searchMeshnetTabState;
            // Ties the no-results screen's activation and deactivation to this screen's lifecycle.
            NoResultsFoundViewModel.ConductWith(this);
            _settings = settings.Create(SettingsKey, new SettingsPrefix("BannerState"));

            TabItemClickCommand = commandFactory.Create<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>>(
                nameof(TabItemClickCommand),
                OnTabClick);

            // The second argument is true when SearchText is empty. The command can execute only
            // for a non-null parameter whose Target is set.
            ConnectCommand = commandFactory.Create<ConnectCommandParameters>(
                nameof(ConnectCommand),
                (commandParameters, ct) => searchServerListViewModelHelper.Connect(commandParameters, SearchText.Length == 0, ct),
                x => x?.Target != null);
        }

        public IReadOnlyObservableGroup<
            IConnectionTargetGroupKey,
            IConnectionTarget> SelectedItem
        {
            get => _selectedItem;

            set
            {
                // Skips reassignment and property-change notification when the value is unchanged
                // under Equals.
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                NotifyOfPropertyChange();
            }
        }

        public SearchConnectionTargetGroupedObservableCollection Data { get; }
        public ServerListDataTemplateSelector ListItemsDataTemplateSelector { get; }
        public SearchDedicatedIpTabState DedicatedIpTabState { get; }
        public SearchDedicatedServerTabState DedicatedServerTabState { get; }
        public SearchMeshnetTabState MeshnetTabState { get; }
        public ServerListSortViewModel ServerListSortViewModel { get; }
        public ICurrentServerConnectedRepository CurrentServerConnectedRepository => _currentServerConnectedRepository;
        public NoResultsFoundViewModel NoResultsFoundViewModel { get; }
        public IAsyncRelayCommand<ConnectCommandParameters> ConnectCommand { get; }
        public IRelayCommand<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>> TabItemClickCommand { get; }

        /// <summary>
        /// The three banner properties share the same guard-then-notify pattern; none of them
        /// writes to settings.
        /// </summary>
        public bool IsObfuscatedBannerOpen
        {
            get => _isObfuscatedBannerOpen;
            set
            {
                if (_isObfuscatedBannerOpen == value)
                {
                    return;
                }

                _isObfuscatedBannerOpen = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsDoubleBannerOpen
        {
            get => _isDoubleBannerOpen;
            set
            {
                if (_isDoubleBannerOpen == value)
                {
                    return;
                }

                _isDoubleBannerOpen = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsOnionBannerOpen
        {
            get => _isOnionBannerOpen;
            set
            {
                if (_isOnionBannerOpen == value)
                {
                    return;
                }

                _isOnionBannerOpen = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Null or whitespace-only input becomes string.Empty, so Length == 0 means there is no
        /// usable search. Other text is returned untrimmed, for example " de" stays " de".
        /// </summary>
        private string SearchText => !_searchResultViewModel.Value.IsNullOrWhiteSpace()
            ? _searchResultViewModel.Value
            : string.Empty;

        /// <summary>
        /// Banner flags are loaded before the sort view model is initialized; both complete before
        /// the base initialization runs.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await LoadBannerState();
            await ServerListSortViewModel.InitializeAsync();
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Handlers are registered through the WPF weak event manager and filtered by property
        /// name, so only Value and IsSearchActive changes reach them.
        /// </summary>
        public Task OnAfterStartup()
        {
            PropertyChangedEventManager.AddHandler(_searchResultViewModel, HandleSearchTextChange, nameof(ISearchResultViewModel.Value));
            PropertyChangedEventManager.AddHandler(_searchResultViewModel, HandleSearchFocusChange, nameof(ISearchResultViewModel.IsSearchActive));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each Save method only persists its closed flag; the matching Is...BannerOpen property is
        /// left as is until LoadBannerState runs again.
        /// </summary>
        public void SaveObfuscatedBannerStateToClosed()
        {
            _settings.Write("IsObfuscatedBannerClosed", true);
        }

        public void SaveDoubleBannerStateToClosed()
        {
            _settings.Write("IsDoubleBannerClosed", true);
        }

        public void SaveOnionBannerStateToClosed()
        {
            _settings.Write("IsOnionBannerClosed", true);
        }

        private async Task LoadBannerState()
        {
            // A stored true closes the banner; a stored false leaves it open.
            var isClosed = await _settings.Get<bool>("IsObfuscatedBannerClosed");
            IsObfuscatedBannerOpen = !isClosed;
            isClosed = await _settings.Get<bool>("IsDoubleBannerClosed");
            IsDoubleBannerOpen = !isClosed;
            isClosed = await _settings.Get<bool>("IsOnionBannerClosed");
            IsOnionBannerOpen = !isClosed;
        }

        private void HandleSearchTextChange(object? sender, PropertyChangedEventArgs e)
        {
            var searchInput = SearchText;
            // The provider's empty-input flag is set before Filter is assigned, so work triggered
            // by the new filter sees the current state.
            _serverListSearchComparableProvider.IsSearchInputEmpty = searchInput.Length == 0;
            Data.Filter = searchInput;
            // The previous selection may no longer be in the filtered groups, so selection moves
            // to the first remaining group, or null if none are left.
            SelectedItem = Data.FirstOrDefault();
            // Sent on every text change, including clearing the text, which reports an empty
            // string.
            _searchServerListViewModelAnalytics.SendSearchSubmittedAnalytics(searchInput);
        }

        private void HandleSearchFocusChange(object? sender, PropertyChangedEventArgs e)
        {
            if (_searchResultViewModel.IsSearchActive)
            {
                // The returned task is not awaited; SafeIgnore receives the logger for its
                // outcome.
                _overlay.Activate(this)
                    .SafeIgnore(_logger);
            }
            else
            {
                _overlay.Deactivate()
                    .SafeIgnore(_logger);
                // Closing the search also resets the selection to the first group.
                SelectedItem = Data.FirstOrDefault();
            }
        }

        private Task OnTabClick(
            IGrouping<IConnectionTargetGroupKey,
                IConnectionTarget>? group,
            CancellationToken cancellationToken)
        {
            if (group == null || group.GetType() == _lastTabItemClicked)
            {
                return Task.CompletedTask;
            }

            // The type is recorded before notifying and reporting, so it is already stored if
            // SendTabClickAnalytics throws.
            _lastTabItemClicked = group.GetType();
            NotifyTabStatesOfClick(group, cancellationToken);
            SendTabClickAnalytics(group);
            return Task.CompletedTask;
        }

        private void SendTabClickAnalytics(IGrouping<IConnectionTargetGroupKey,IConnectionTarget> group)
        {
            // Maps the group's runtime type to an analytics filter name, so DoubleVpnGroup is sent
            // as ("search", "filter", "double_vpn"). Any unlisted group type throws
            // ArgumentOutOfRangeException.
            var filterName = group switch
            {
                DedicatedIpGroup => "dedicated_ip",
                DedicatedServersGroup => "dedicated_server",
                DoubleVpnGroup => "double_vpn",
                ObfuscatedGroup => "obfuscated",
                CountryGroup => "country",
                OnionOverVpnGroup => "onion_over_vpn",
                MeshnetDeviceGroup => "meshnet",
                _ => throw new ArgumentOutOfRangeException($"{group.GetType()} is not supported")
            };

            _bridaLiaAnalytics.ButtonClicked("search", "filter", filterName);
        }

        private Task NotifyTabStatesOfClick(IGrouping<IConnectionTargetGroupKey, IConnectionTarget> group,
            CancellationToken cancellationToken)
        {
            // Only the dedicated-server tab state is told it was shown; every other group gets a
            // completed task.
            if (group is DedicatedServersGroup)
            {
                return DedicatedServerTabState.OnShown(cancellationToken);
            }

            return Task.CompletedTask;
        }
    }
}
