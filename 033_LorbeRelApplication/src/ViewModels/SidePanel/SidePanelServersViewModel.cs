/*
 * Keeps the side panel's server list (categories, then Meshnet items, then countries) and marks
 * the item that matches the current VPN connection. Event handlers and initialization rebuild the
 * working list `_elements` or change item states while holding `_lock`. Every rebuild goes through
 * `UpdateElements`, which swaps in a new list and pushes it to the bound `Elements` collection
 * after a 0.5 s debounce. As a conductor with one active item, it also shows the country,
 * Dedicated IP or specialty popup for a server group, and sends clicks on list items to a connect
 * request or to a Dedicated IP selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Liberation.OS;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Common.Lists;
using LorbeRel.Application.ViewModels.Meshnet.SidePanel;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.Servers;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using LorbeRel.Core.Debouncer;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Common;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class SidePanelServersViewModel : Conductor<ServerPopup>.Collection.OneActive,
        IDisposable,
        ISubscribedUiEventHandler<ShowServersPopup>,
        ISubscribedUiEventHandler<CloseServersPopup>,
        ISubscribedUiEventHandler<SearchState>,
        ISubscribedUiEventHandler<UpdateServers>,
        ISubscribedEventHandler<VpnConnectionStateChanged>,
        ISubscribedEventHandler<MeshnetDeviceStatusChanged>,
        ISubscribedEventHandler<MeshnetStateChanged>,
        ISubscribedEventHandler<MeshnetRoutingPeerStatusChanged>,
        ISubscribedEventHandler<MeshnetPeersUpdated>,
        IOnUserChange
    {
        /// <summary>
        /// Serializes every rebuild and state change of `_elements` across the event handlers,
        /// initialization and user changes, so that one refresh never replaces the list while
        /// another is reading it.
        /// </summary>
        private readonly AsyncLock _lock;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        /// <summary>
        /// The debounced action reads `_elements` when it runs, not when it is scheduled, so
        /// `Elements` receives whatever list is current at that moment.
        /// </summary>
        private readonly Debouncer _updateDebouncer = new Debouncer(TimeSpan.FromSeconds(0.5));
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly ICompositeServerGroups _compositeServerGroups;
        private readonly IMeshnetSidePanelItemsBuilder _meshnetSidePanelItemsBuilder;
        private readonly IDispatcher _dispatcher;
        private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
        private readonly IDataContextService _dataContextService;
        private readonly ITranslationProvider _translationProvider;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly IServerStore _serverStore;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly ILogger _log;
        /// <summary>
        /// Working list in display order: categories, Meshnet items, countries. `UpdateElements`
        /// replaces it with a new list each time instead of changing it in place.
        /// </summary>
        private System.Collections.Generic.List<SidePanelItemViewModel> _elements = new();
        /// <summary>
        /// The first element whose state is Connected after a VPN state change, or null if no
        /// element is connected.
        /// </summary>
        private SidePanelItemViewModel _connectedItem;
        private bool _isFromDashboard;
        private object _popupPlacementTarget;
        private bool _searchOpen;
        private MeshnetState _meshnetState;

        /// <summary>
        /// Passed to every popup and to the clicked item, and used by `Connect` to pick the
        /// dashboard or side panel analytics origin.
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
                NotifyOfPropertyChange(nameof(IsFromDashboard));
            }
        }

        public SidePanelItemViewModel ConnectedItem
        {
            get => _connectedItem;
            set
            {
                // The equality check skips a change notification when the same item (or null
                // again) is assigned.
                if (Equals(_connectedItem, value))
                {
                    return;
                }

                Set(ref _connectedItem, value);
                NotifyOfPropertyChange(nameof(ConnectedItem));
            }
        }

        public SidePanelServersViewModel(
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IVpnConnectionController vpnConnectionController,
            ICompositeServerGroups compositeServerGroups,
            IMeshnetSidePanelItemsBuilder meshnetSidePanelItemsBuilder,
            IDispatcher dispatcher,
            IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
            IDataContextService dataContextService,
            ITranslationProvider translationProvider,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            IServerStore serverStore,
            IVpnConnectionStateService vpnConnectionStateService,
            IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator,
            IMeshnetStateController meshnetStateController,
            ILogger<SidePanelServersViewModel> log)
        {
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            _vpnConnectionController = vpnConnectionController;
            _lock = new AsyncLock();
            _compositeServerGroups = compositeServerGroups;
            _meshnetSidePanelItemsBuilder = meshnetSidePanelItemsBuilder;
            _dispatcher = dispatcher;
            _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
            _serverStore = serverStore;
            _vpnConnectionStateService = vpnConnectionStateService;
            _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
            _meshnetStateController = meshnetStateController;
            _log = log;

            _dataContextService = dataContextService;
            _translationProvider = translationProvider;
            _userDedicatedIpProvider = userDedicatedIpProvider;
        }

        /// <summary>
        /// Bound collection shown by the view. It is only updated from the debounced action in
        /// `UpdateElements`, so it can lag `_elements` by up to the debounce delay.
        /// </summary>
        public BindableCollection<SidePanelItemViewModel> Elements { get; } = new();

        /// <summary>
        /// The list is built before the language-change subscription is made. `Dispose` removes
        /// that subscription.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await InitializeUiElements();
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// Shared by the user-change and Meshnet handlers: it takes the lock and then rebuilds only
        /// the Meshnet section, keeping the categories and countries already in the list.
        /// </summary>
        private async Task MeshPeersUpdatedWithLock()
        {
            using var @lock = await _lock.LockAsync();
            await UpdateMeshnetItems();
        }

        /// <summary>
        /// Set from each `ShowServersPopup` message before the popup is created, so the view can
        /// anchor the popup to the element that was clicked.
        /// </summary>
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

        public bool SearchOpen
        {
            get => _searchOpen;
            set
            {
                if (_searchOpen == value)
                {
                    return;
                }

                _searchOpen = value;
                NotifyOfPropertyChange(nameof(SearchOpen));
            }
        }

        /// <summary>
        /// Read by `BuildMeshnetItems`: only Enabled fetches devices, and Disabled or
        /// OnboardingRequired allow the automatic device invite on the add-device item.
        /// </summary>
        public MeshnetState MeshnetState
        {
            get => _meshnetState;
            set
            {
                if (_meshnetState == value)
                {
                    return;
                }

                _meshnetState = value;
                NotifyOfPropertyChange(nameof(MeshnetState));
            }
        }

        public Task Handle(SearchState message, CancellationToken cancellationToken)
        {
            SearchOpen = message.SearchOpen;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Picks the popup type from the group's query. A country id wins first, then the Dedicated
        /// group; anything else, such as P2P or another specialty group, gets the specialty popup.
        /// `ActivateItemAsync` makes the new popup the single active item of this conductor.
        /// </summary>
        public async Task Handle(ShowServersPopup message, CancellationToken cancellationToken)
        {
            PopupPlacementTarget = message.PlacementTarget;
            if (message.ServerGroup.Query().CountryId.HasValue)
            {
                await ActivateItemAsync(
                    item: new CountryServerPopupViewModel(
                        message.PlacementTarget,
                        serverGroup: message.ServerGroup,
                        _eventFacade,
                        _vpnConnectionController,
                        _serverStore,
                        IsFromDashboard),
                    cancellationToken: cancellationToken);
            }
            else if (message.ServerGroup.Query().ServerGroup == ServerGroup.Dedicated)
            {
                await ActivateItemAsync(
                    item: new DedicatedIpServerPopupViewModel(
                        message.PlacementTarget,
                        serverGroup: message.ServerGroup,
                        _eventFacade,
                        _vpnConnectionController,
                        _userDedicatedIpProvider,
                        _serverStore,
                        IsFromDashboard),
                    cancellationToken: cancellationToken);
            }
            else
            {
                await ActivateItemAsync(
                    item: new SpecialtyServerPopupViewModel(
                        message.PlacementTarget,
                        serverGroup: message.ServerGroup,
                        _eventFacade,
                        _vpnConnectionController,
                        _serverStore,
                        _translationProvider,
                        IsFromDashboard),
                    cancellationToken: cancellationToken);
            }
        }

        /// <summary>
        /// The active popup is closed before the lock is taken, and then every side panel item is
        /// deactivated.
        /// </summary>
        public async Task Handle(CloseServersPopup message, CancellationToken cancellationToken)
        {
            await DeactivateItemAsync(ActiveItem, close: true, cancellationToken: cancellationToken);
            using var @lock = await _lock.LockAsync();
            _elements.ForEach(e =>
            {
                e.Deactivate();
            });
        }

        /// <summary>
        /// Asks other views to refresh their Dedicated IP UI first, then rebuilds the Meshnet items
        /// under the lock for the new user.
        /// </summary>
        public async Task OnUserChanged(User user, CancellationToken token)
        {
            await _eventFacade.PublishAsync(
                new DedicatedIpUiUpdateRequested(), token);
            await MeshPeersUpdatedWithLock();
        }

        /// <summary>
        /// Rebuilds the countries and categories under the lock when server data changes.
        /// </summary>
        public async Task Handle(UpdateServers message, CancellationToken cancellationToken)
        {
            using var @lock = await _lock.LockAsync();
            await UpdateServers();
        }

        public async Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
        {
            // All items are reset to Disconnected first, so that only the target of the new state
            // stays marked and a previously connected item does not stay highlighted.
            using var @lock = await _lock.LockAsync();
            ResetStates();

            // City, Country, OnBoarding and Dedicated connections mark a category item, and PeerIp
            // marks Meshnet devices. Any other type, including null when there are no connection
            // parameters, marks the country whose code matches the server's country code.
            switch (notification.State.ConnectionParameters?.ConnectionType)
            {
                case ConnectionType.City:
                case ConnectionType.Country:
                case ConnectionType.OnBoarding:
                case ConnectionType.Dedicated:
                    UpdateCategoriesStates(notification.State.ServerCategory(), notification.State.State);
                    break;
                case ConnectionType.PeerIp:
                    UpdateMeshnetStates(notification.State.ServerIp(), notification.State.State);
                    break;
                default:
                    UpdateCountriesStates(notification.State.ServerCountryCode(), notification.State.State);
                    break;
            }

            // Taken after the states are set, so it reflects the state that was just applied; with
            // no Connected item it becomes null.
            ConnectedItem = _elements.FirstOrDefault(x => x.State == VpnState.Connected);
        }

        /// <summary>
        /// Handles a click on a list item: it finds the item's view model from the clicked element,
        /// publishes a user-journey event, then either connects through the item or takes the
        /// Dedicated IP path.
        /// </summary>
        public async Task Connect(object sender, MouseButtonEventArgs eventArgs)
        {
            _log.LogDebug("Side panel item connect called on: {OriginalSource}", eventArgs?.OriginalSource);

            var clickedItem = _dataContextService.GetDataContextByElement<SidePanelItemViewModel>(sender, eventArgs?.OriginalSource);

            // The interaction event is published before the null check, so a click that resolves
            // to no item still publishes the specialty-server event with a null group.
            if (clickedItem is MeshnetAddDeviceSidePanelItemViewModel)
            {
                _eventFacade
                    .Publish(new SidePanelConnectViaMeshnetClicked())
                    .SafeIgnore();
            }
            else
            {
                _eventFacade
                    .Publish(UserJourneyHelper.DetermineSpecialtyServer(clickedItem?.TranslatableValue as ServerGroup?))
                    .SafeIgnore();
            }

            if (clickedItem == null)
            {
                _log.LogError("Search result connectable item not found.");
                return;
            }

            // Every item except the Dedicated category when the user owns Dedicated IPs connects
            // through its own `Connect`, after taking over the dashboard flag.
            if (clickedItem is not CategoryViewModel categoryItem ||
                categoryItem.ServerGroupType != ServerGroup.Dedicated ||
                !_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                _log.LogDebug("Search result connectable item retrieved: {clickedItem}", clickedItem);

                clickedItem.IsFromDashboard = IsFromDashboard;
                await clickedItem.Connect();
                return;
            }

            // With several Dedicated IPs and a resolvable container, the item opens its selection
            // list instead of connecting, so the user picks which IP to use.
            var container = _dataContextService.GetContainerByElement(sender, eventArgs?.OriginalSource);
            if (container != null && _userDedicatedIpProvider.UserHasMultipleDedicatedIps)
            {
                _log.LogDebug("User has more than 1 dedicated ips, showing selection.");

                clickedItem.More(container);
                return;
            }

            // Reached with exactly one usable Dedicated IP, or when the container could not be
            // resolved; the provider supplies the server to connect to directly.
            _log.LogInformation("Connecting user to single dedicated IP");

            var server = await _userDedicatedIpProvider.GetConnectableDedicatedIpServer();
            if (server == null)
            {
                _log.LogWarning(
                    "Failed to find a connectable ServerDescription for server ID {serverId}",
                    _userDedicatedIpProvider.UserDedicatedIpServers.First().Id);
                return;
            }

            // The query pins the Dedicated group and the specific server id, and the server is
            // also passed as the direct target of the connection.
            var query = new VpnServerQueryBuilder()
                .OfServerGroup(ServerGroup.Dedicated)
                .InSpecificServer(server?.ServerConnectRelatedInfo.Id)
                .Build();

            await _vpnConnectionController.Connect(new UiConnectParameters
            {
                Query = query,
                ConnectionType = ConnectionType.Dedicated,
                DirectServerToConnect = server,
                AnalyticsData = new ConnectAnalyticsData()
                {
                    Origin = IsFromDashboard
                        ? ConnectOrigin.MultipleDipsListFromQuickConnectFromDashboard
                        : ConnectOrigin.MultipleDipsListFromQuickConnectFromSidePanel
                }
            });
        }

        public async Task Handle(MeshnetDeviceStatusChanged message, CancellationToken cancellationToken)
        {
            await MeshPeersUpdatedWithLock();
        }

        /// <summary>
        /// Publishing `CloseServersPopup` makes this view model's own handler close any open popup
        /// and deactivate the items before the base deactivation runs.
        /// </summary>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await _eventFacade.PublishAsync(new CloseServersPopup(), cancellationToken);
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        /// <summary>
        /// Full rebuild used at startup and on a language change: it reloads the servers, applies
        /// the current VPN state with the same branching as the state-change handler, then rebuilds
        /// the Meshnet items, which reapplies a PeerIp state itself.
        /// </summary>
        private async Task InitializeUiElements()
        {
            using var @lock = await _lock.LockAsync();
            await UpdateServers();

            var state = _vpnConnectionStateService.CurrentState;
            ResetStates();
            switch (state.ConnectionParameters?.ConnectionType)
            {
                case ConnectionType.City:
                case ConnectionType.Country:
                case ConnectionType.OnBoarding:
                case ConnectionType.Dedicated:
                    UpdateCategoriesStates(state.ServerCategory(), state.State);
                    break;
                case ConnectionType.PeerIp:
                    UpdateMeshnetStates(state.ServerIp(), state.State);
                    break;
                default:
                    UpdateCountriesStates(state.ServerCountryCode(), state.State);
                    break;
            }

            await UpdateMeshnetItems();
        }

        /// <summary>
        /// Runs on the dispatcher at Normal priority because it creates view models and changes
        /// bound data. Countries are refreshed before categories, and each step reads `_elements`
        /// as the previous step left it.
        /// </summary>
        private async Task UpdateServers()
        {
            await _dispatcher.InvokeAsync(async () =>
            {
                await UpdateCountriesServerGroups(_compositeServerGroups.CreateCountries());
                await UpdateCategoriesServerGroups(_compositeServerGroups.CreateCategories());
            }, priority: (int)DispatcherPriority.Normal);
        }

        /// <summary>
        /// When the number of country items equals the number of groups, the existing country view
        /// models get their matching group by country code. After that, whatever the counts, a new
        /// set of country view models is built and replaces them.
        /// </summary>
        private async Task UpdateCountriesServerGroups(ICountriesServerGroups newGroups)
        {
            try
            {
                // `Groups()` is also called again inside `BuildCountries`, so the groups are
                // fetched twice per refresh.
                var groups = await newGroups.Groups();

                if (_elements.Count(e => e is CountryViewModel) == groups.Length)
                {
                    _elements
                        .Where(e => e is CountryViewModel)
                        .ForEach(async sidePanelItemViewModel => await ((CountryViewModel)sidePanelItemViewModel)
                            .OnServerGroupChanged(
                                groups.FirstOrDefault(group => group.CountryCode == ((CountryViewModel)sidePanelItemViewModel).Id)));
                }

                // Categories and Meshnet items are carried over from the current list; only the
                // countries are replaced here.
                var categories = _elements.OfType<CategoryViewModel>().OrderBy((x) => x.ServerGroupType.GetEnumCustomOrder());
                var meshnetItems = _elements.OfType<MeshnetSidePanelItemViewModel>().OrderBy((x) => x.Text);
                var countries = await BuildCountries(newGroups);
                UpdateElements(categories, meshnetItems, countries);

                // The rebuilt country view models start Disconnected, so the current state is
                // applied to them again, as in the default branch of the state handling.
                var state = _vpnConnectionStateService.CurrentState;
                // Categories and PeerIp are left out because the category items are kept and
                // Meshnet states are reapplied in `UpdateMeshnetItems`. For example, a connection
                // whose type is none of these five marks the newly built country item whose id
                // matches the server's country code.
                var connectionType = state.ConnectionParameters?.ConnectionType;
                if (connectionType is not (ConnectionType.City or ConnectionType.Country or ConnectionType.OnBoarding
                    or ConnectionType.Dedicated or ConnectionType.PeerIp))
                {
                    UpdateCountriesStates(state.ServerCountryCode(), state.State);
                }
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to update server groups");
            }
        }

        /// <summary>
        /// A different number of category groups rebuilds every category item and the whole list.
        /// With the same count, each existing category gets the group whose Name equals its own; if
        /// no name matches, it gets null.
        /// </summary>
        private async Task UpdateCategoriesServerGroups(ICategoriesServerGroups newGroups)
        {
            try
            {
                var groups = await newGroups.Groups();

                if (_elements.Count(e => e is CategoryViewModel) != groups.Length)
                {
                    // The category order used here is the custom enum order, which overrides the
                    // plain enum-value order that `BuildCategories` returns.
                    UpdateElements(BuildCategories(groups).OrderBy((x) => x.ServerGroupType.GetEnumCustomOrder()),
                        _elements.OfType<MeshnetSidePanelItemViewModel>().OrderBy(x => x.Text),
                        _elements.OfType<CountryViewModel>().OrderBy(x => x.Name));
                }
                else
                {
                    _elements
                        .Where(e => e is CategoryViewModel)
                        .ForEach(async e => await ((CategoryViewModel)e)
                            .OnServerGroupChanged(groups.FirstOrDefault(g => g.Name == ((CategoryViewModel)e).Name)));
                }
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to update server groups");
            }
        }

        private void UpdateCountriesStates(string countryCode, VpnState state)
        {
            // Country ids are compared to the code without regard to case, and every matching
            // country item gets the state.
            _elements.Where(el => ((el is CountryViewModel) && ((CountryViewModel)el).Id.EqualsIgnoringCase(countryCode)))
                .ForEach(el => el.State = state);
        }

        private void UpdateCategoriesStates(ServerGroup category, VpnState state)
        {
            // Matches on the category's server group type, so every category item of that type
            // gets the state.
            _elements.Where(el => (el is CategoryViewModel) && ((CategoryViewModel)el).ServerGroupType == category)
                .ForEach(el => el.State = state);
        }

        /// <summary>
        /// Marks the Meshnet device items whose IP matches the connected peer. If the active
        /// server's name differs from that device's display name, it renames the server and
        /// republishes the VPN state so other views show the device name.
        /// </summary>
        private void UpdateMeshnetStates(string peerIp, VpnState state)
        {
            var meshnetItems = _elements
                .OfType<MeshnetDeviceSidePanelItemViewModel>()
                .ToArray();
            // Returning here with no device items leaves the list as it is, so an add-device item
            // stays in place.
            if (meshnetItems.Length == 0)
            {
                return;
            }

            // The IP is compared without regard to case. More than one item can match, for example
            // the sorted device and its appended button copy.
            var meshnetStateUpdatedModels = meshnetItems.Where(model => model.Ip.EqualsIgnoringCase(peerIp))
              .ToList();
            meshnetStateUpdatedModels.ForEach(el => el.State = state);

            if (meshnetStateUpdatedModels.Any())
            {
                var firstDevice = meshnetStateUpdatedModels.First();
                VpnConnectionState vpnConnectionState = _vpnConnectionStateService.CurrentState;
                var activeServer = vpnConnectionState.ActiveServer;

                if (activeServer?.ServerConnectRelatedInfo is { } connectedServerInfo &&
                    !firstDevice.DeviceDisplayName.Equals(connectedServerInfo.Name))
                {
                    connectedServerInfo.Name = firstDevice.DeviceDisplayName;
                    _eventFacade.PublishOnUIThreadAsync(new VpnStateChanged(vpnConnectionState));
                }
            }

            // The device items are passed in their current order, so the sorting and the trailing
            // button entry from `BuildMeshnetItems` are kept.
            UpdateElements(
                _elements.OfType<CategoryViewModel>().OrderBy((x) => x.ServerGroupType.GetEnumCustomOrder()),
                meshnetItems,
                _elements.OfType<CountryViewModel>());
        }

        /// <summary>
        /// Only items that are not already Disconnected are changed.
        /// </summary>
        private void ResetStates()
        {
            _elements
                .Where(el => el.State != VpnState.Disconnected)
                .ForEach(el => { el.State = VpnState.Disconnected; });
        }

        /// <summary>
        /// The arguments are often lazy queries over the current `_elements`. They are enumerated
        /// in the loops below before the field is replaced, so they read the old list and the three
        /// groups keep their fixed order.
        /// </summary>
        private void UpdateElements(IEnumerable<SidePanelItemViewModel> categories, IEnumerable<SidePanelItemViewModel> meshnetItems, IEnumerable<SidePanelItemViewModel> countries)
        {
            var sidePanelItemViewModels = new System.Collections.Generic.List<SidePanelItemViewModel>();
            foreach (var category in categories)
            {
                sidePanelItemViewModels.Add(category);
            }

            foreach (var meshnetItem in meshnetItems)
            {
                sidePanelItemViewModels.Add(meshnetItem);
            }

            foreach (var country in countries)
            {
                sidePanelItemViewModels.Add(country);
            }

            _elements = sidePanelItemViewModels;

            _updateDebouncer.Debounce(() =>
            {
                Elements.Update(_elements);
            });
        }

        /// <summary>
        /// Creates a new country view model per group, each with its own descriptor under the
        /// countries title, sorted by Name. These items do not carry over the state of the old
        /// ones.
        /// </summary>
        private async Task<IEnumerable<CountryViewModel>> BuildCountries(ICountriesServerGroups group)
        {
            var groups = await group.Groups();
            // Create VMs
            var newItems = groups
                .Select(g => new CountryViewModel(
                    country: g,
                    eventFacade: _eventFacade,
                    vpnConnectionController: _vpnConnectionController,
                    groupId: new SidePanelGroupDescriptor(TranslationKeys.ServersTitleCountries, _translationProvider),
                    dispatcher: _dispatcher,
                    translationProvider: _translationProvider))
                .OrderBy(e => e.Name)
                .ToList();

            var result = new System.Collections.Generic.List<CountryViewModel>();
            result.AddRange(newItems);
            return result;
        }

        /// <summary>
        /// Builds one view model per category group, in name order. The result is then sorted by
        /// the ServerGroup enum value, and callers reorder it by the custom enum order.
        /// </summary>
        private IEnumerable<CategoryViewModel> BuildCategories(IEnumerable<ICategoryServerGroup> groups)
        {
            groups = groups.OrderBy(x => x.Name);
            // Create VMs
            var newItems = groups
                .Select(g =>
                    new CategoryViewModel(
                        category: g,
                        eventFacade: _eventFacade,
                        groupStates: _vpnConnectionController,
                        group: new SidePanelGroupDescriptor(TranslationKeys.ServersTitleCategories, _translationProvider),
                        serverGroup: g.Query().ServerGroup,
                        translationProvider: _translationProvider,
                        userDedicatedIpProvider: _userDedicatedIpProvider,
                        dispatcher: _dispatcher))
                .ToList();
            var result = new System.Collections.Generic.List<CategoryViewModel>();
            result.AddRange(newItems);
            return result.OrderBy(x => x.ServerGroupType);
        }

        /// <summary>
        /// Creates the Meshnet section. With no devices, it returns a single add-device item;
        /// otherwise it returns the devices, with those that allow traffic routing first and then
        /// by Name, plus one extra entry marked as the button.
        /// </summary>
        private async Task<IEnumerable<MeshnetSidePanelItemViewModel>> BuildMeshnetItems()
        {
            IEnumerable<MeshnetDeviceSidePanelItemViewModel> meshDevices = new System.Collections.Generic.List<MeshnetDeviceSidePanelItemViewModel>();
            if (MeshnetState == MeshnetState.Enabled)
            {
                // `Select` is not materialized, so each later enumeration (`Any`, `First`, the
                // sort) creates new device view models from the builder's result.
                meshDevices = (await _meshnetSidePanelItemsBuilder.Get())
                    .Select(device =>
                        new MeshnetDeviceSidePanelItemViewModel(
                            device, new SidePanelGroupDescriptor(TranslationKeys.MeshnetTitle, _translationProvider),
                            _vpnConnectionController,
                            _appSettingsManager,
                            _meshnetTrafficRoutingValidator,
                            _eventFacade));
            }

            // This covers a Meshnet that is not Enabled and an Enabled Meshnet with no devices.
            // The automatic invite is allowed only in the Disabled or OnboardingRequired state.
            if (!meshDevices.Any())
            {
                bool canDisplayAutoDeviceInvite = MeshnetState == MeshnetState.Disabled ||
                                                  MeshnetState == MeshnetState.OnboardingRequired;
                return new[]
                {
                    new MeshnetAddDeviceSidePanelItemViewModel(_eventFacade,
                        new SidePanelGroupDescriptor(TranslationKeys.MeshnetTitle, _translationProvider),
                        _translationProvider,
                        _meshnetStateController,
                        MeshnetState,
                        canDisplayAutoDeviceInvite)
                };
            }

            // Because of the deferred `Select`, this is its own instance and not the same object
            // as its counterpart in the sorted list. For example, with devices X (no routing) and
            // Y (routing), the result is Y, X, and then a separate X.
            var buttonDevice = meshDevices.First();

            var devices = meshDevices
                .OrderByDescending(x => x.IsTrafficRoutingPossible)
                .ThenBy(x => x.Name)
                .Concat(new[] { buttonDevice })
                .ToArray();
            // Setting the flag after `ToArray` still works because the array holds this reference;
            // only the appended last entry is marked as the button.
            buttonDevice.IsButtonElement = true;
            return devices;
        }

        /// <summary>
        /// Replaces only the Meshnet section. When Meshnet is not available, the section becomes
        /// empty and disappears from the list.
        /// </summary>
        private async Task UpdateMeshnetItems()
        {
            IEnumerable<MeshnetSidePanelItemViewModel> meshnetItems = Enumerable.Empty<MeshnetSidePanelItemViewModel>();
            var isMeshnetAvailable = await _meshnetAvailabilityChecker.IsAvailable();
            if (isMeshnetAvailable)
            {
                meshnetItems = await BuildMeshnetItems();
            }

            UpdateElements(_elements.OfType<CategoryViewModel>().OrderBy((x) => x.ServerGroupType.GetEnumCustomOrder()),
                meshnetItems.ToArray(),
                _elements.OfType<CountryViewModel>().OrderBy(x => x.Name));

            // The device items were just recreated without their state, so a PeerIp connection is
            // marked on them again.
            var state = _vpnConnectionStateService.CurrentState;

            if (state.ConnectionParameters?.ConnectionType == ConnectionType.PeerIp)
            {
                UpdateMeshnetStates(state.ServerIp(), state.State);
            }
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            // The rebuild is started without being awaited. The translation refresh below
            // therefore runs without the lock, on the categories in `_elements` at that moment.
            InitializeUiElements().SafeIgnore();

            _elements
                .Where(el => el is CategoryViewModel)
                .ForEach(el =>
                {
                    el.UpdateTranslationValues();
                });
        }

        /// <summary>
        /// Removes the language-change subscription made in `OnInitializeAsync`.
        /// </summary>
        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        public async Task Handle(MeshnetStateChanged notification, CancellationToken cancellationToken)
        {
            // Update only if we are not in the middle of refreshing meshnet status, or if meshnet is being refreshed,
            // but meshnet state is not yet enabled, in which case update the meshnet state
            if (!notification.IsMeshnetBeingRefreshed || (notification.IsMeshnetBeingRefreshed && MeshnetState != MeshnetState.Enabled))
            {
                // In effect, the state is updated unless a refresh is in progress while Meshnet is
                // already Enabled. For example, a refresh reporting Disabled while the state is
                // Enabled keeps Enabled, but the same message when the state is Disabled takes the
                // new value.
                MeshnetState = notification.State;
            }

            // The Meshnet items are rebuilt whether or not the state changed.
            await MeshPeersUpdatedWithLock();
        }

        public async Task Handle(MeshnetRoutingPeerStatusChanged notification, CancellationToken cancellationToken)
        {
            await MeshPeersUpdatedWithLock();
        }

        /// <summary>
        /// Unlike the other Meshnet handlers, this one starts the rebuild without awaiting it and
        /// returns a completed task right away.
        /// </summary>
        public Task Handle(MeshnetPeersUpdated notification, CancellationToken cancellationToken)
        {
            MeshPeersUpdatedWithLock().SafeIgnore();
            return Task.CompletedTask;
        }
    }
}
