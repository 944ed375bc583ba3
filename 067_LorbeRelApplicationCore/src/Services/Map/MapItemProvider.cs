/*
 * Turns the pins reported by the pins service into map items, meaning single pins and clusters,
 * for each zoom level, and keeps their states and tooltips current. On startup it subscribes to
 * pin events and converts every pin that has a location into a PinModel. It then builds a cache
 * per zoom level in which clusters from the cluster provider replace their member pins, and only
 * then releases the initialization guard. A bulk pin change rebuilds the whole cache. A single pin
 * change replaces one model, patches the matching cached item or cluster at every zoom level and
 * raises MapItemUpdated. Pin-event changes and GetMapItems reads run under one async lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Map.MapItems;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Map;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ClusterTypes = LorbeRel.Core.Models.Map.ClusterTypes;

namespace LorbeRel.Application.Core.Services.Map
{
    public class MapItemProvider : IMapItemProvider, IAfterStartup, IAppEvent, IDisposable
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IPinsService _pinsService;
        private readonly IMapConfigurationProvider _mapConfigurationProvider;
        private readonly IClusterInfoProvider _clusterInfoProvider;
        private readonly ICountryCodeRepository _countryCodeRepository;
        private readonly IMapItemLocationRepository _mapItemLocationRepository;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IServerGroups _groups;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Completed by InitializeMapItems only after the first cache build; TrySetResult does not
        /// throw if it is already complete. Both pin handlers await it before touching the models.
        /// </summary>
        private readonly TaskCompletionSource _initializationGuard = new TaskCompletionSource();

        /// <summary>
        /// Flat list holding one PinModel per pin that has a location. Cluster building reads it,
        /// name lookups search it, and the country-wide checks count pins in it. InitializeMapItems
        /// replaces it, and bulk updates clear and refill it.
        /// </summary>
        private IList<MapItem> _mapItemModels = new List<MapItem>();
        /// <summary>
        /// Keyed by every zoom level from MinZoomLevel to MaxZoomLevel inclusive. Each value holds
        /// the kept clusters plus the unclustered pins, and the pin objects are shared across
        /// levels because every level is built from the same list.
        /// </summary>
        private readonly Dictionary<int, IList<MapItem>> _mapItemModelsByZoomLevel = new Dictionary<int, IList<MapItem>>();

        /// <summary>
        /// Each pin and cluster size is twice its outer radius, so the outer circle fills the item
        /// box, for example 24 = 2 × 12 here and 64 = 2 × 32 for big clusters.
        /// </summary>
        private const double InitialPinWidth = 24.0;
        private const double InitialPinHeight = 24.0;
        private const double InitialPinInnerCircleRadius = 4.0;
        private const double InitialPinOuterCircleRadius = 12.0;
        private const double SmallestPinBorderThickness = 1.0;

        private const double InitialSmallClusterWidth = 40.0;
        private const double InitialSmallClusterHeight = 40.0;
        private const double InitialSmallClusterOuterCircleRadius = 20.0;
        
        private const double InitialBigClusterWidth = 64.0;
        private const double InitialBigClusterHeight = 64.0;
        private const double InitialBigClusterOuterCircleRadius = 32.0;

        private const double InitialHugeClusterWidth = 128.0;
        private const double InitialHugeClusterHeight = 128.0;
        private const double InitialHugeClusterOuterCircleRadius = 64.0;

        private const double ClusterInnerCircleRadius = 12.0;
        private const double ClusterBorderThickness = 2.0;

        /// <summary>
        /// Guards _mapItemModels and _mapItemModelsByZoomLevel. GetMapItems and RenewZoomLevelCache
        /// take it themselves, so code that already holds it calls only the Logic variants.
        /// </summary>
        private readonly AsyncLock _pinUpdateLock = new AsyncLock();

        public MapItemProvider(
            IPinsService pinsService,
            IMapConfigurationProvider mapConfigurationProvider,
            IClusterInfoProvider clusterInfoProvider,
            ICountryCodeRepository countryCodeRepository,
            IMapItemLocationRepository mapItemLocationRepository,
            IUiVpnConnection uiVpnConnection,
            IServerGroups groups,
            ITranslationProvider translationProvider)
        {
            _pinsService = pinsService;
            _mapConfigurationProvider = mapConfigurationProvider;
            _clusterInfoProvider = clusterInfoProvider;
            _countryCodeRepository = countryCodeRepository;
            _mapItemLocationRepository = mapItemLocationRepository;
            _uiVpnConnection = uiVpnConnection;
            _groups = groups;
            _translationProvider = translationProvider;
            // Rewrites the tooltips of every cached item whenever the UI language changes.
            _translationProvider.ExecuteOnLanguageChanged(UpdateTooltipsOnLanguageChanged);
        }

        /// <summary>
        /// Raised for one changed item, with Focus when that pin is connecting.
        /// </summary>
        public event EventHandler<MapItemUpdatedEventArgs>? MapItemUpdated;
        /// <summary>
        /// Raised after the whole cache has been rebuilt, so listeners should fetch items again
        /// through GetMapItems.
        /// </summary>
        public event EventHandler? MapItemsUpdated;

        /// <summary>
        /// An exception escaping an async void handler would be rethrown on the synchronization
        /// context, so failures are caught here and only logged.
        /// </summary>
        private async void PinsServiceOnPinsStatesChanged(object sender, IList<Pin> pins)
        {
            try
            {
                await PinsServiceOnPinsStatesChangedInternal(sender, pins);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private async Task PinsServiceOnPinsStatesChangedInternal(object sender, IList<Pin> pins)
        {
            // Every model change runs under _pinUpdateLock and waits for initialization. A pin
            // event that arrives before OnAfterStartup finishes is applied to the loaded list, not
            // lost or overwritten.
            // Initialization completes this only after the first cache build, so later
            // handlers never see an empty cache.
            await _initializationGuard.Task;
            await _pinUpdateLock.RunLocked(async () =>
            {
                // Clearing and refilling from the given list replaces the whole model set, and any
                // pin without a location is dropped.
                _mapItemModels.Clear();
                foreach (var pin in pins)
                {
                    AddPinToMapItemsModel(pin);
                }

                // The cache is rebuilt before the event is raised, so a handler that reads items
                // gets the new set.
                await RenewZoomLevelCacheLogic();
                MapItemsUpdated?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Returns null when the pin is null or has no map location, and in that case adds nothing.
        /// </summary>
        private PinModel? AddPinToMapItemsModel(Pin pin)
        {
            var pinModel = CreatePinModel(pin);
            if (pinModel is not null)
            {
                _mapItemModels.Add(pinModel);
            }

            return pinModel;
        }

        private async void PinsServiceOnPinStateChanged(object sender, PinStateChangedEventArgs args)
        {
            try
            {
                await PinsServiceOnPinStateChangedInternal(sender, args);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private async Task PinsServiceOnPinStateChangedInternal(object sender, PinStateChangedEventArgs args)
        {
            await _initializationGuard.Task;
            await _pinUpdateLock.RunLocked(async () =>
            {
                // Removes the model with the same name and appends a fresh one. If the new pin has
                // no location this returns null, the old model stays removed, and no event is
                // raised.
                var updatedPinModel = UpdateMapItemByPin(args.Pin);
                if (updatedPinModel is null)
                {
                    return;
                }

                // When a pin starts connecting, every other model becomes Obsolete and the view is
                // asked to focus the pin.
                var focusMode = MapItemFocusMode.None;
                if (updatedPinModel.State == MapItemStates.Connecting)
                {
                    focusMode = MapItemFocusMode.Focus;
                    await UpdatePinsWithOldStates(updatedPinModel);
                }

                if (updatedPinModel.State == MapItemStates.Disconnected)
                {
                    // Setting Disconnected covers every model, including the one just added.
                    _mapItemModels.ForEach(item => item.State = MapItemStates.Disconnected);
                }

                await UpdateMapItemToolTipText(updatedPinModel);

                // The cache still holds items built before this change, so this matches them
                // through Represents and Equals and copies the new state onto them.
                await RenewZoomLevelCacheStatesForUpdatedItemClusters(updatedPinModel);

                MapItemUpdated?.Invoke(this, new MapItemUpdatedEventArgs(updatedPinModel, focusMode));
            });
        }

        /// <summary>
        /// Only models not already Obsolete are changed and patched in the cache. For example, with
        /// A connecting, B connected and C obsolete, only B is updated.
        /// </summary>
        private async Task UpdatePinsWithOldStates(MapItem updatedPinModel)
        {
            foreach (var model in _mapItemModels.ToArray())
            {
                if (!model.Equals(updatedPinModel) && model.State != MapItemStates.Obsolete)
                {
                    model.State = MapItemStates.Obsolete;
                    await RenewZoomLevelCacheStatesForUpdatedItemClusters(model);
                }
            }
        }

        private async Task InitializeMapItems()
        {
            // Subscribing comes before loading, so an event raised during GetPins is not missed;
            // it waits on the guard until the cache exists.
            _pinsService.PinStateChanged += PinsServiceOnPinStateChanged;
            _pinsService.PinsStatesChanged += PinsServiceOnPinsStatesChanged;

            using (await _pinUpdateLock.LockAsync())
            {
                // The lock is released before RenewZoomLevelCache, which takes it again on its
                // own.
                _mapItemModels = ConvertPinsToMapItems(await _pinsService.GetPins());
            }

            await RenewZoomLevelCache();
            _initializationGuard.TrySetResult();
        }

        public async Task<IList<MapItem>> GetMapItems(int zoomLevel)
        {
            // The read waits for any rebuild in progress. The returned list is the cache's own
            // instance, so later state patches show up in it.
            using (await _pinUpdateLock.LockAsync())
            {
                return await GetMapItemsLogic(zoomLevel);
            }
        }
        
        private async Task<IList<MapItem>> GetMapItemsLogic(int zoomLevel)
        {
            return _mapItemModelsByZoomLevel.TryGetValue(zoomLevel, out var mapItems) ? mapItems : new List<MapItem>();
        }

        private IList<MapItem> ConvertPinsToMapItems(IList<Pin> pins)
        {
            var mapItems = new List<MapItem>();
            foreach (var pin in pins)
            {
                if (CreatePinModel(pin) is PinModel pinModel)
                {
                    mapItems.Add(pinModel);
                }
            }

            return mapItems;
        }

        /// <summary>
        /// Reads the map configuration for each pin. City pins connect by group name and other pins
        /// connect by country.
        /// </summary>
        private PinModel? CreatePinModel(Pin pin)
        {
            if (pin is not null)
            {
                var mapConfiguration = _mapConfigurationProvider.GetMapConfiguration();
                if (_mapItemLocationRepository.GetPinLocation(pin, mapConfiguration) is { } location)
                {
                    var pinModel = new PinModel(location.X, location.Y, pin.Country, pin.Name, pin.State,
                        InitialPinWidth, InitialPinHeight, InitialPinOuterCircleRadius, InitialPinInnerCircleRadius,
                        SmallestPinBorderThickness);
                    if (pin.IsCity)
                    {
                        pinModel.Action = () => ConnectToCityAction(pin.Name);
                    }
                    else
                    {
                        pinModel.Action = () => ConnectToCountryAction(pin.Country);
                    }

                    SetPinModelToolTipText(pinModel);
                    return pinModel;
                }
            }

            return null;
        }
        
        private async Task ConnectToCountryAction(ICountryServerGroup country) =>
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = country.Query(),
                ConnectionType = ConnectionType.Country,
                AnalyticsData = new AnalyticsData { ConnectionAnalyticType = ConnectionAnalyticType.MapPin }
            });
        
        private async Task ConnectToCityAction(string city)
        {
            // First throws InvalidOperationException when no group has a name equal to the city,
            // and that exception then surfaces from the pin's action.
            var server = (await _groups.Groups()).First(r => r.Name == city);
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = server.Query(),
                ConnectionType = ConnectionType.City,
                AnalyticsData = new AnalyticsData { ConnectionAnalyticType = ConnectionAnalyticType.MapPin }
            });
        }

        private MapItem? GetMapItemByPin(Pin pin)
        {
            // Matches by Name only and takes the first match when names repeat.
            return _mapItemModels.FirstOrDefault(p => p.Name == pin.Name);
        }

        private MapItem? UpdateMapItemByPin(Pin pin)
        {
            var replacedItem = GetMapItemByPin(pin);
            if (replacedItem is not null)
            {
                _mapItemModels.Remove(replacedItem);
            }

            return AddPinToMapItemsModel(pin);
        }

        /// <summary>
        /// Each cluster takes the items whose names match its clustered names, ignoring case, out
        /// of a shrinking pool, so an item joins at most one cluster and earlier clusters win. A
        /// cluster that gathers fewer than two items is dropped and they go back to the pool. For
        /// example, names [A, B, C] with only A and C present give a cluster of two, while only A
        /// present returns A to the pool. The result is the kept clusters followed by the remaining
        /// pool.
        /// </summary>
        private async Task<IList<MapItem>> BuildClustersForZoomLevel(int zoomLevel, IList<MapItem> mapItems)
        {
            var clusterInfoList = _clusterInfoProvider.GetClustersForZoomLevel(zoomLevel);
            if (clusterInfoList.Count == 0)
            {
                // With no clusters the input list is returned as it is, and the caller copies it
                // through ToList.
                return mapItems;
            }

            List<MapItem> result = new List<MapItem>();
            List<ClusterModel> clusterList = new List<ClusterModel>();
            var mapItemsToUpdate = mapItems.ToList();
            foreach (var cluster in clusterInfoList)
            {
                ClusterModel clusterModel =
                    cluster.ClusterType switch
                    {
                        ClusterTypes.Small => CreateSmallClusterModel(cluster),
                        ClusterTypes.Big => CreateBigClusterModel(cluster),
                        ClusterTypes.Huge => CreateHugeClusterModel(cluster),
                        _ => throw new ArgumentOutOfRangeException()
                    };

                foreach (var country in cluster.ClusteredItems)
                {
                    if (mapItemsToUpdate.FirstOrDefault(c => c.Name.EqualsIgnoringCase(country)) is { } item)
                    {
                        clusterModel.ClusteredLocations.Add(item);
                        mapItemsToUpdate.Remove(item);
                    }
                }

                if (clusterModel.ClusteredLocations.Count < 2)
                {
                    // Their position in the pool does not matter because the caller sorts the
                    // result by TopOffset.
                    mapItemsToUpdate.AddRange(clusterModel.ClusteredLocations);
                    continue;
                }

                // The state is set before the tooltip because the tooltip text is chosen by state.
                InitializeClusterModelState(clusterModel);
                await SetClusterModelToolTipText(clusterModel);
                UpdateClusterAction(clusterModel);
                UpdateHighlightedCountries(clusterModel, cluster);

                clusterList.Add(clusterModel);
            }

            result.AddRange(clusterList);
            result.AddRange(mapItemsToUpdate);
            return result;
        }

        /// <summary>
        /// A cluster gets a connect-to-country action only when every represented item is a pin of
        /// the first pin's country and the cluster covers every pin of that country. Otherwise it
        /// gets no action. For example, a country with three city pins and a cluster holding two of
        /// them gets null.
        /// </summary>
        private void UpdateClusterAction(ClusterModel cluster)
        {
            var represented = cluster.RepresentedItems.FirstOrDefault();

            if (represented is PinModel firstPinModel && AreAllClusterCitiesClustered(cluster, firstPinModel.Country.CountryCode))
            {
                cluster.Action = () => ConnectToCountryAction(firstPinModel.Country);
            }
            else
            {
                cluster.Action = null;
            }
        }

        private bool AreAllClusterCitiesClustered(ClusterModel cluster, string countryCode)
        {
            return CheckIfClusterContainsOnlyOneCountryMapItems(cluster, countryCode) && DoesClusterContainAllCountryPins(cluster, countryCode);
        }

        private bool CheckIfClusterContainsOnlyOneCountryMapItems(ClusterModel cluster, string countryCodeToCheck)
        {
            foreach (var mapItem in cluster.RepresentedItems)
            {
                if (mapItem is not PinModel pinModel || pinModel.Country.CountryCode != countryCodeToCheck)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Because the country check runs first, all represented items already share this code, so
        /// equal counts mean none of the country's pins is missing.
        /// </summary>
        private bool DoesClusterContainAllCountryPins(ClusterModel cluster, string firstPinModelCountryCode)
        {
            return _mapItemModels.Where(mapItem => mapItem is PinModel pm && pm.Country.CountryCode == firstPinModelCountryCode).Count() == cluster.RepresentedItems.Count;
        }

        /// <summary>
        /// Big and huge clusters start at 4 highlighted codes and others at 2, and the limit drops
        /// by 2 while it exceeds the number of clustered locations. For example, a big cluster with
        /// 3 locations goes from 4 to 2. Names are tried in the cluster info's order, matched
        /// against pin country names, and added only when the repository returns a non-blank code.
        /// </summary>
        private void UpdateHighlightedCountries(ClusterModel clusterModel, Cluster clusterInfo)
        {
            var maxCountries = clusterModel switch
            {
                HugeClusterModel or BigClusterModel => 4,
                _ => 2
            };

            while (maxCountries > clusterModel.ClusteredLocations.Count)
            {
                maxCountries -= 2;
            }

            foreach (var itemName in clusterInfo.ClusteredItems)
            {
                if (clusterModel.HighlightedCountries.Count >= maxCountries)
                {
                    break;
                }

                var isPinInList = _mapItemModels.Any(mapItem => mapItem is PinModel mapItemPinModel && StringExtensions.EqualsIgnoringCase(mapItemPinModel.Country.Name, itemName));
                var countryCode = _countryCodeRepository.GetCountryCode(itemName);
                if (!string.IsNullOrWhiteSpace(countryCode) && isPinInList)
                {
                    clusterModel.HighlightedCountries.Add(countryCode);
                }
            }
        }

        /// <summary>
        /// Small clusters use the base ClusterModel, while big and huge clusters use subclasses
        /// that UpdateHighlightedCountries tells apart by type.
        /// </summary>
        private ClusterModel CreateSmallClusterModel(Cluster cluster) =>
            new(cluster.Name, cluster.Location.X, cluster.Location.Y,
                InitialSmallClusterWidth, InitialSmallClusterHeight,
                InitialSmallClusterOuterCircleRadius,
                ClusterInnerCircleRadius,
                ClusterBorderThickness,
                cluster.IsCityCluster);

        private ClusterModel CreateBigClusterModel(Cluster cluster) =>
            new BigClusterModel(cluster.Name, cluster.Location.X, cluster.Location.Y,
                InitialBigClusterWidth, InitialBigClusterHeight,
                InitialBigClusterOuterCircleRadius,
                ClusterInnerCircleRadius,
                ClusterBorderThickness,
                cluster.IsCityCluster);

        private ClusterModel CreateHugeClusterModel(Cluster cluster) =>
            new HugeClusterModel(cluster.Name, cluster.Location.X, cluster.Location.Y,
                InitialHugeClusterWidth, InitialHugeClusterHeight,
                InitialHugeClusterOuterCircleRadius,
                ClusterInnerCircleRadius,
                ClusterBorderThickness,
                cluster.IsCityCluster);

        private async Task RenewZoomLevelCache()
        {
            using (await _pinUpdateLock.LockAsync())
            {
                await RenewZoomLevelCacheLogic();
            }
        }

        private async Task RenewZoomLevelCacheLogic()
        {
            // Called with the lock held. Each level is rebuilt from the full model list
            // independently of the other levels.
            _mapItemModelsByZoomLevel.Clear();
            await ForeachZoomLevel(async (zoomLevel) =>
            {
                var mapItemModels = (await BuildClustersForZoomLevel(zoomLevel, _mapItemModels)).OrderBy(p => p.TopOffset);
                _mapItemModelsByZoomLevel.Add(zoomLevel, mapItemModels.ToList());
            });
        }

        /// <summary>
        /// At each level this prefers the cluster that represents the item and otherwise uses the
        /// item itself. The cluster takes the item's state directly rather than recomputing it from
        /// all members. When nothing matches, updated is null and the tooltip call matches no case.
        /// </summary>
        private async Task RenewZoomLevelCacheStatesForUpdatedItemClusters(MapItem updatedItem)
        {
            await ForeachZoomLevel(async (zoomLevel) =>
            {
                var mapItems = await GetMapItemsLogic(zoomLevel);

                var updated = mapItems.OfType<ClusterModel>().FirstOrDefault(c => c.Represents(updatedItem))
                    ?? mapItems.FirstOrDefault(p => p.Equals(updatedItem));
                if (updated != null)
                {
                    updated.State = updatedItem.State;
                }

                if (updated is ClusterModel updatedCluster)
                {
                    // The member inside the cluster is updated too, so a later state or tooltip
                    // check that scans ClusteredLocations sees the new state.
                    updatedCluster.ClusteredLocations.FirstOrDefault(p => p.Equals(updatedItem))?.SetState(updatedItem.State);
                    UpdateClusterAction(updatedCluster);
                }

                await UpdateMapItemToolTipText(updated);
            });
        }

        private async Task UpdateMapItemToolTipText(MapItem mapItem)
        {
            switch (mapItem)
            {
                case ClusterModel cluster:
                    await SetClusterModelToolTipText(cluster);
                    break;
                case PinModel pin:
                    SetPinModelToolTipText(pin);
                    break;
            }
        }

        /// <summary>
        /// In the Connected case the tooltip changes only if some clustered location is itself
        /// Connected, and otherwise keeps its previous text. An unknown state throws.
        /// </summary>
        private async Task SetClusterModelToolTipText(ClusterModel cluster)
        {
            switch (cluster.State)
            {
                case MapItemStates.Disconnected:
                case MapItemStates.Obsolete:
                    cluster.TooltipText = GetClusterDisconnectedStateToolTipText(cluster);
                    break;
                case MapItemStates.Connecting:
                    cluster.TooltipText = TranslationKeys.PinStateConnecting.GetValue();
                    break;
                case MapItemStates.Connected:
                    if (cluster.ClusteredLocations
                            .FirstOrDefault(item => item.State == MapItemStates.Connected) is not null)
                    {
                        cluster.TooltipText = GetClusterConnectedStateToolTipText(cluster);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string GetClusterDisconnectedStateToolTipText(ClusterModel cluster)
        {
            // First throws when the cluster represents no items.
            var firstLocation = cluster.RepresentedItems.First();
            if (firstLocation is PinModel firstPinModel && AreAllClusterCitiesClustered(cluster, firstPinModel.Country.CountryCode))
            {
                return TranslationKeys.PinStateDisconnectedCountry.GetValue(firstPinModel.Country.Name);
            }

            return TranslationKeys.PinStateDisconnected.GetValue();
        }

        /// <summary>
        /// Uses the country name when the cluster covers that whole country and the pin name
        /// otherwise. It falls back to the cluster name when no member is a connected pin or the
        /// country name is empty.
        /// </summary>
        private string GetClusterConnectedStateToolTipText(ClusterModel cluster)
        {
            var clusteredLocation =
                cluster.ClusteredLocations.FirstOrDefault(item => item.State == MapItemStates.Connected);
            if (clusteredLocation is PinModel clusteredPinModel)
            {
                if (AreAllClusterCitiesClustered(cluster, clusteredPinModel.Country.CountryCode))
                {
                    var countryName = clusteredPinModel.Country.Name;
                    if (!countryName.IsNullOrEmpty())
                    {
                        return TranslationKeys.PinStateConnected.GetValue(countryName);
                    }
                }
                else
                {
                    return TranslationKeys.PinStateConnected.GetValue(clusteredPinModel.Name);
                }
            }

            return cluster.Name;
        }

        private void SetPinModelToolTipText(PinModel pin)
        {
            switch (pin.State)
            {
                // Obsolete pins show the same text as disconnected ones.
                case MapItemStates.Disconnected:
                case MapItemStates.Obsolete:
                    pin.TooltipText = TranslationKeys.PinStateDisconnectedCountry.GetValue(pin.Name);
                    break;
                case MapItemStates.Connected:
                    pin.TooltipText = TranslationKeys.PinStateConnected.GetValue(pin.Name);
                    break;
                case MapItemStates.Connecting:
                    pin.TooltipText = TranslationKeys.PinStateConnecting.GetValue();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ForeachZoomLevel(Action<int> action)
        {
            for (var zoomLevel = _mapConfigurationProvider.GetMapConfiguration().MinZoomLevel;
                 zoomLevel <= _mapConfigurationProvider.GetMapConfiguration().MaxZoomLevel;
                 zoomLevel++)
            {
                action(zoomLevel);
            }
        }

        private async Task ForeachZoomLevel(Func<int, Task> action)
        {
            // The range includes both ends and the configuration is read again on every check.
            for (var zoomLevel = _mapConfigurationProvider.GetMapConfiguration().MinZoomLevel;
                 zoomLevel <= _mapConfigurationProvider.GetMapConfiguration().MaxZoomLevel;
                 zoomLevel++)
            {
                // Each level is awaited before the next one starts, so levels never modify the
                // shared dictionary at the same time.
                await action(zoomLevel);
            }
        }

        /// <summary>
        /// Priority runs Connected, then Connecting, then Obsolete, then Disconnected. For example,
        /// members that are Obsolete and Connecting give Connecting.
        /// </summary>
        private void InitializeClusterModelState(ClusterModel cluster)
        {
            if (cluster.ClusteredLocations.Any(item => item.State == MapItemStates.Connected))
            {
                cluster.State = MapItemStates.Connected;
            }
            else if (cluster.ClusteredLocations.Any(item => item.State == MapItemStates.Connecting))
            {
                cluster.State = MapItemStates.Connecting;
            }
            else if (cluster.ClusteredLocations.Any(item => item.State == MapItemStates.Obsolete))
            {
                cluster.State = MapItemStates.Obsolete;
            }
            else
            {
                cluster.State = MapItemStates.Disconnected;
            }
        }

        private void UpdateTooltipsOnLanguageChanged()
        {
            // A pin that is unclustered at several levels is the same object in each list, so its
            // tooltip is rewritten once per level.
            var modelItems = _mapItemModelsByZoomLevel.SelectMany(pair => pair.Value);
            foreach (var mapItem in modelItems)
            {
                UpdateMapItemToolTipText(mapItem);
            }
        }

        /// <summary>
        /// The pin handlers stay blocked on the guard until this has finished.
        /// </summary>
        public Task OnAfterStartup()
        {
            return InitializeMapItems();
        }

        /// <summary>
        /// Detaches both pin handlers that InitializeMapItems attached.
        /// </summary>
        public void Dispose()
        {
            _pinsService.PinStateChanged -= PinsServiceOnPinStateChanged;
            _pinsService.PinsStatesChanged -= PinsServiceOnPinsStatesChanged;
        }
    }
}
