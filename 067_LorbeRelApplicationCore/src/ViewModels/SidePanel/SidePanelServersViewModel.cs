/*
 * Drives the side panel's server list. Elements holds one flat sequence of category items, then
 * Meshnet items, then country items, which is rebuilt or refreshed in place when server groups,
 * Meshnet peers, the user or the language change. Every refresh path runs under the single
 * AsyncLock _lock, and replacement of the list is marshalled to the dispatcher at background
 * priority. Connection-state notifications first reset every item to Disconnected and then mark
 * the matching category, device or country with the current VPN state. The class also conducts at
 * most one active server popup, choosing a country, dedicated-IP or specialty popup from the group
 * it is asked to show.
 */
using LorbeRel.Application.Services.Servers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.ViewModels.Common.Lists;
using LorbeRel.Application.Core.ViewModels.Meshnet;
using LorbeRel.Application.Core.ViewModels.Meshnet.SidePanel;
using LorbeRel.Application.Core.ViewModels.Servers;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using Country = LorbeRel.Application.Core.Services.Servers.Country;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelServersViewModel : Conductor<ServerPopup>.Collection.OneActive, IHandle<ShowServersPopupMessage>, IHandle<CloseServersPopupMessage>, IHandle<SearchStateMessage>, IHandle<UpdateServersMessage>, IEventHandler<UiConnectionStateChanged>, IHandle<MeshnetDeviceStatusChanged>, IOnUserChange, IAppEvent
    {
        /// <summary>
        /// Serializes every read-modify-write of Elements. The private Update*, Build* and
        /// ResetStates helpers never take it themselves, and in this class they are only reached
        /// from inside a locked section.
        /// </summary>
        private readonly AsyncLock _lock;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IUiVpnConnection _uiVpnConnection;

        private object _popupPlacementTarget;
        private bool _searchOpen;

        private readonly JoinedServerGroups _compositeServerGroups;
        private readonly IMeshnetSidePanelItemsBuilder _meshnetSidePanelItemsBuilder;
        private readonly IDispatcher _dispatcher;
        private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
        private readonly IDataContextService _dataContextService;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// One shared timer instance that is handed to every country and category item this class
        /// builds.
        /// </summary>
        private readonly IDelayedTask _connectWaitTimer;
        private readonly ServerStore _serverStore;

        public BindableCollection<SidePanelItemViewModel> Elements { get; } = new BindableCollection<SidePanelItemViewModel>();

        private readonly ILog _log = LorbeRel.Logging.LogProvider.GetCurrentClassLogger();

        public SidePanelServersViewModel(
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IUiVpnConnection uiVpnConnection,
            JoinedServerGroups compositeServerGroups,
            IMeshnetService meshnetService,
            IMeshnetSidePanelItemsBuilder meshnetSidePanelItemsBuilder,
            IDispatcher dispatcher,
            IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
            IDataContextService dataContextService,
            ITranslationProvider translationProvider,
            IDelayedTask connectWaitTimer,
            ServerStore serverStore)
        {
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            _uiVpnConnection = uiVpnConnection;
            _lock = new AsyncLock();
            _compositeServerGroups = compositeServerGroups;
            _meshnetSidePanelItemsBuilder = meshnetSidePanelItemsBuilder;
            _dispatcher = dispatcher;
            // Peer changes rebuild only the Meshnet section, under the same lock as every other
            // refresh.
            meshnetService.ServiceEvents.MeshPeersUpdated += async (s, e) =>
            {
                await _lock.RunLocked(UpdateMeshnetItems);
            };
            _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
            _connectWaitTimer = connectWaitTimer;
            _serverStore = serverStore;
            _dataContextService = dataContextService;
            _translationProvider = translationProvider;
            // A language change rebuilds everything through InitializeUiElements, which takes
            // _lock itself. Group headers and items are created with translated resources, so a
            // partial refresh would leave old text behind.
            _translationProvider.ExecuteOnLanguageChanged(async () =>
            {
                await InitializeUiElements();
            });
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The first population of Elements happens here. Later rebuilds come from the message
            // handlers and the constructor callbacks.
            await InitializeUiElements();
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        public bool SearchOpen
        {
            get => _searchOpen;
            set => Set(ref _searchOpen, value);
        }

        public async Task HandleAsync(SearchStateMessage message, CancellationToken cancellationToken)
        {
            SearchOpen = message.SearchOpen;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(ShowServersPopupMessage message, CancellationToken cancellationToken)
        {
            // Asks for any open popup to be closed before the new one is activated, so only one
            // popup is tied to a placement target at a time.
            await _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage());
            PopupPlacementTarget = message.PlacementTarget;
            // The type check comes first, so a Country group always gets the country popup even if
            // its query would report DedicatedIP. Only non-country groups are split by their query
            // result.
            if ((message.ServerGroup is Country))
            {
                await ActivateItemAsync(new CountryServerPopupViewModel(message.PlacementTarget, message.ServerGroup, _eventFacade, _uiVpnConnection, _serverStore), cancellationToken);
            }
            else if (message.ServerGroup.Query().ServerGroup == ServerGroup.DedicatedIP)
            {
                await ActivateItemAsync(new DedicatedIpServerPopupViewModel(message.PlacementTarget, message.ServerGroup, _eventFacade, _uiVpnConnection, _serverStore), cancellationToken);
            }
            else
            {
                await ActivateItemAsync(new SpecialtyServerPopupViewModel(message.PlacementTarget, message.ServerGroup, _eventFacade, _uiVpnConnection, _serverStore, _translationProvider), cancellationToken);
            }
        }

        public async Task HandleAsync(CloseServersPopupMessage message, CancellationToken cancellationToken)
        {
            // Passing close=true makes the conductor close the popup rather than only deactivate
            // it. The list items are then deactivated under the lock so that this does not
            // interleave with a rebuild.
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
            using (await _lock.LockAsync())
            {
                Elements.ForEach(e => e.Deactivate());
            }
        }

        /// <summary>
        /// This takes _lock, like the other refresh paths.
        /// </summary>
        public async Task OnUserChanged(User user, CancellationToken token)
        {
            // Refreshes only the Meshnet section. OnUserChangedAsync below refreshes the server
            // groups instead.
            await _lock.RunLocked(UpdateMeshnetItems);
        }

        public async Task HandleAsync(UpdateServersMessage message, CancellationToken cancellationToken)
        {
            using (await _lock.LockAsync())
            {
                await UpdateServers();
            }
        }

        public async Task OnUserChangedAsync(User user)
        {
            using (await _lock.LockAsync())
            {
                await UpdateServers();
            }
        }

        public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
        {
            using (await _lock.LockAsync())
            {
                // Clearing every item first means a state from an earlier connection never lingers
                // on a different item.
                ResetStates();
                // Null ConnectionParameters falls to the default branch and is treated as a
                // country connection. For example, a P2P connection marks the category item, while
                // a plain server connection marks the item whose Id matches the server's country
                // code.
                switch (notification.State.ConnectionParameters?.ConnectionType)
                {
                    case ConnectionType.CategoryConnect:
                    case ConnectionType.ReconnectCategory:
                    case ConnectionType.P2P:
                    case ConnectionType.OpenVPNTCPObfuscated:
                        UpdateCategoriesStates(notification.State.ServerCategory(), notification.State.State);
                        break;
                    case ConnectionType.SpecificDevice:
                        await UpdateMeshnetStates(notification.State.ServerName(), notification.State.State);
                        break;
                    default:
                        UpdateCountriesStates(notification.State.ServerCountryCode(), notification.State.State);
                        break;
                }
            }
        }

        public void Connect(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _log.Debug($"Side panel item connect called on: {e?.OriginalSource}");
            // Resolves the clicked item from the sender or the event's original source. A click
            // that does not land on a SidePanelItemViewModel is logged and ignored.
            var category = _dataContextService.GetDataContextByElement<SidePanelItemViewModel>(sender, e?.OriginalSource);

            if (category == null)
            {
                _log.Error("Search result connectable item not found.");
                return;
            }

            _log.Debug($"Search result connectable item retrieved: {category}");

            category.Connect();
        }

        public async Task HandleAsync(MeshnetDeviceStatusChanged message, CancellationToken cancellationToken)
        {
            using (await _lock.LockAsync())
            {
                // Devices are matched by case-insensitive name against the device's MagicDns
                // value. Only the first matching item gets the new online/offline icon.
                var device = Elements.FirstOrDefault(el => el is MeshnetDeviceSidePanelItemViewModel item && item.Name.EqualsIgnoringCase(message.Device.MagicDns));
                if (device != null)
                {
                    device.LeftIconType = MeshnetDeviceHelper.SelectIconTypeForDevice(message.Device.IsOnline, message.Device.DeviceType);
                }
            }
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // The popup is closed before the base deactivation runs, so no popup stays open for a
            // panel that is no longer active.
            await _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage());
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        private async Task InitializeUiElements()
        {
            using (await _lock.LockAsync())
            {
                // Server items are rebuilt before the VPN state is read, so the state is applied
                // to the new items and not to ones that are about to be replaced.
                await UpdateServers();
                var state = await _uiVpnConnection.State();
                ResetStates();
                // Same dispatch as in Handle(UiConnectionStateChanged), applied here to a freshly
                // read state.
                switch (state.ConnectionParameters?.ConnectionType)
                {
                    case ConnectionType.CategoryConnect:
                    case ConnectionType.ReconnectCategory:
                    case ConnectionType.P2P:
                    case ConnectionType.OpenVPNTCPObfuscated:
                        UpdateCategoriesStates(state.ServerCategory(), state.State);
                        break;
                    case ConnectionType.SpecificDevice:
                        await UpdateMeshnetStates(state.ServerName(), state.State);
                        break;
                    default:
                        UpdateCountriesStates(state.ServerCountryCode(), state.State);
                        break;
                }

                // Meshnet items are built last. UpdateMeshnetItems reapplies the device connection
                // state to the items it creates.
                await UpdateMeshnetItems();
            }
        }

        private async Task UpdateServers()
        {
            // Countries are processed before categories. Each step may replace Elements, and the
            // category step reads the countries that the first step left in the list.
            await _dispatcher.InvokeAsync(async () =>
            {
                await UpdateCountriesServerGroups(_compositeServerGroups.CreateCountries());
                await UpdateCategoriesServerGroups(_compositeServerGroups.CreateCategories());
            }, (int)LorbeRel.Core.Common.DispatcherPriority.Background);
        }

        private async Task UpdateCountriesServerGroups(ICountriesServerGroups newGroups)
        {
            try
            {
                var groups = await newGroups.Groups();
                // The counts decide between refreshing in place and rebuilding. With 60 country
                // items and 60 groups, each item is updated in place. With 60 items and 61 groups,
                // the countries are rebuilt while the existing category and Meshnet items are
                // kept.
                if (Elements.Count(e => e is CountryViewModel) == groups.Length)
                {
                    // Each in-place refresh is awaited, so it finishes before this method returns,
                    // and its exceptions are caught by the catch below.
                    foreach (var sidePanelItemViewModel in Elements.Where(e => e is CountryViewModel).ToList())
                    {
                        // An item is matched to its group by CountryCode equal to the item's Id.
                        // If no group matches, FirstOrDefault yields null and that null is passed
                        // on unchanged.
                        await ((CountryViewModel)sidePanelItemViewModel).OnServerGroupChanged(groups.FirstOrDefault(group => group.CountryCode == ((CountryViewModel)sidePanelItemViewModel).Id));
                    }
                    return;
                }

                // Both queries are lazy. They are read when UpdateElements copies them into its
                // list, which happens after BuildCountries has finished and before Elements.Update
                // runs.
                var oldCategories = Elements.OfType<CategoryViewModel>().OrderBy(x => x.ServerGroupType.GetEnumCustomOrder());
                var oldMeshnetItems = Elements.OfType<MeshnetSidePanelItemViewModel>().OrderBy(x => x.Text);

                // BuildCountries calls Groups() on the same source again, rather than reusing the
                // array fetched above.
                var countriesTask = BuildCountries(newGroups);

                var countries = await countriesTask;
                await UpdateElements(oldCategories, oldMeshnetItems, countries);
            }
            catch (Exception ex)
            {
                _log.Error("Failed to update server groups", ex);
            }
        }

        private async Task UpdateCategoriesServerGroups(ICategoriesServerGroups newGroups)
        {
            try
            {
                var groups = await newGroups.Groups();

                // Same rule as for countries, but category items are matched to groups by Name.
                if (Elements.Count(e => e is CategoryViewModel) == groups.Length)
                {
                    foreach (var e in Elements.Where(el => el is CategoryViewModel).ToList())
                    {
                        await ((CategoryViewModel)e).OnServerGroupChanged(groups.FirstOrDefault(g => g.Name == ((CategoryViewModel)e).Name));
                    }
                    return;
                }

                // OrderBy is a stable sort. Items with the same custom order therefore keep
                // BuildCategories' order, which is by ServerGroupType and then by Name. Countries
                // are re-sorted by Name here.
                await UpdateElements(
                    BuildCategories(groups).OrderBy(x => x.ServerGroupType.GetEnumCustomOrder()),
                    Elements.OfType<MeshnetSidePanelItemViewModel>().OrderBy(x => x.Text),
                    Elements.OfType<CountryViewModel>().OrderBy(x => x.Name)
                );
            }
            catch (Exception ex)
            {
                _log.Error("Failed to update server groups", ex);
            }
        }

        private void UpdateCountriesStates(string countryCode, VpnState state)
        {
            // The country code comparison ignores case. Every matching country item receives the
            // state, not just the first one.
            Elements
                .Where(
                    el => el is CountryViewModel item
                          && item.Id.EqualsIgnoringCase(countryCode))
                .ForEach(el => { el.State = state; });
        }

        private void UpdateCategoriesStates(ServerGroup category, VpnState state)
        {
            // Category items are matched on their ServerGroupType against the connection's
            // category.
            Elements
                .Where(
                    el => el is CategoryViewModel item
                          && item.ServerGroupType == category)
                .ForEach(el => { el.State = state; });
        }

        private async Task UpdateMeshnetStates(string peerName, VpnState state)
        {
            // The snapshot holds only device items, so the Meshnet section passed to
            // UpdateElements below consists of exactly these items. Callers hold _lock, and this
            // method does not take it.
            var groupElements = Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().ToArray();
            groupElements
                .Where(model => model.Name.EqualsIgnoringCase(peerName))
                .ForEach(el => { el.State = state; });

            // Device items are re-sorted by Text, categories by custom order, and countries keep
            // their current order in Elements.
            await UpdateElements(
                Elements.OfType<CategoryViewModel>().OrderBy(x => x.ServerGroupType.GetEnumCustomOrder()),
                groupElements.OrderBy(x => x.Text),
                Elements.OfType<CountryViewModel>());
        }

        private void ResetStates()
        {
            // Only items that are not already Disconnected are assigned, so items that are already
            // Disconnected are not written again.
            Elements
                .Where(el => el.State != VpnState.Disconnected)
                .ForEach(el => { el.State = VpnState.Disconnected; });
        }

        private async Task UpdateElements(IEnumerable<SidePanelItemViewModel> categories, IEnumerable<SidePanelItemViewModel> meshnetItems, IEnumerable<SidePanelItemViewModel> countries)
        {
            // Fixed section order: categories, then Meshnet items, then countries. Each caller
            // supplies all three sections so that none of them is lost on replacement.
            var elements = new List<SidePanelItemViewModel>();
            elements.AddRange(categories);
            elements.AddRange(meshnetItems);
            elements.AddRange(countries);
            // The list is assembled on the calling thread. Only the Elements.Update call runs on
            // the dispatcher, at background priority.
            await _dispatcher.InvokeAsync(() =>
            {
                Elements.Update(elements);
                return Task.CompletedTask;
            }, (int)LorbeRel.Core.Common.DispatcherPriority.Background);
        }

        private async Task<IEnumerable<CountryViewModel>> BuildCountries(ICountriesServerGroups group)
        {
            var countryViewModels = await group.Groups();
            var elements = new List<CountryViewModel>();
            // Every country item gets the regions header descriptor, and the items are sorted by
            // display Name.
            elements.AddRange(countryViewModels
                .Select(g => new CountryViewModel(
                    g,
                    _eventFacade,
                    _uiVpnConnection,
                    new SidePanelGroupDescriptor(Resources.TranslationKeys.RegionsHeader, _translationProvider),
                    _dispatcher,
                    _connectWaitTimer))
                .OrderBy(e => e.Name));
            return elements;
        }

        private IEnumerable<CategoryViewModel> BuildCategories(IEnumerable<ICategoryServerGroup> groups)
        {
            // The items are sorted by Name first and then by ServerGroupType. Because OrderBy is
            // stable, two items with the same type stay in alphabetical order. For example, types
            // B, A, A named "x", "z", "y" end up as A "y", A "z", B "x".
            groups = groups.OrderBy(x => x.Name);
            var elements = new List<CategoryViewModel>();
            elements.AddRange(groups
                .Select(g => new CategoryViewModel(
                    g,
                    _eventFacade,
                    _uiVpnConnection,
                    new SidePanelGroupDescriptor(Resources.TranslationKeys.CategoriesHeader, _translationProvider),
                    _connectWaitTimer,
                    g.Query().ServerGroup,
                    _translationProvider)));
            return elements.OrderBy(x => x.ServerGroupType);
        }

        private async Task<IEnumerable<MeshnetSidePanelItemViewModel>> BuildMeshnetItems()
        {
            var deviceItems =
                    (await _meshnetSidePanelItemsBuilder.Get()).Select(device => new MeshnetDeviceSidePanelItemViewModel(
                        device,
                        new SidePanelGroupDescriptor(Resources.TranslationKeys.MeshnetRegionsHeader, _translationProvider),
                        _uiVpnConnection,
                        _appSettingsManager))
                    .ToArray();
            // With no devices, a single "add device" item under the Meshnet header takes the place
            // of the device list.
            if (deviceItems.Any())
            {
                return deviceItems;
            }

            return new[]
            {
                new MeshnetAddDeviceSidePanelItemViewModel(_eventFacade, new SidePanelGroupDescriptor(Resources.TranslationKeys.MeshnetRegionsHeader, _translationProvider), _translationProvider)
            };
        }

        private async Task UpdateMeshnetItems()
        {
            var meshnetItems = Enumerable.Empty<MeshnetSidePanelItemViewModel>();
            // When Meshnet is unavailable, the empty sequence removes the whole Meshnet section
            // from Elements.
            if (await _meshnetAvailabilityChecker.IsAvailable())
            {
                meshnetItems = await BuildMeshnetItems();
            }

            await UpdateElements(
                Elements.OfType<CategoryViewModel>().OrderBy(x => x.ServerGroupType.GetEnumCustomOrder()),
                meshnetItems.OrderBy(x => x.Text),
                Elements.OfType<CountryViewModel>().OrderBy(x => x.Name));

            // The state is read again after the rebuild, because the device items were just
            // created. An active device connection must be reapplied to them, which
            // UpdateMeshnetStates does under the lock the caller already holds.
            var uiConnectionState = await _uiVpnConnection.State();
            var connectionParameters = uiConnectionState.ConnectionParameters;
            if (connectionParameters?.ConnectionType == ConnectionType.SpecificDevice)
            {
                await UpdateMeshnetStates(uiConnectionState.ServerName(), uiConnectionState.State);
            }
        }
    }
}
