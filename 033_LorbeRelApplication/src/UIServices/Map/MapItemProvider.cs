/*
 * Builds the map's pins and clusters from the pins service and keeps them current for the UI.
 * After startup it subscribes to pin events, loads all pins under _pinUpdateLock, turns each into
 * a PinModel with a connect action, and fills a per-zoom-level cache by merging those pins into
 * cluster models for every zoom level from min to max. A full pin list replaces the models,
 * rebuilds the whole cache and raises MapItemsUpdated. A single pin change replaces only that
 * pin's model, copies its state into the cached items that match it, and raises MapItemUpdated.
 * Both handlers wait on the initialization guard until the first load has ended, whether it
 * succeeded or not.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Services.Map;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Application.ViewModels.Map.MapItems;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Map;

public class MapItemProvider : IMapItemProvider, IAfterStartup, IDisposable
{
    private readonly IPinsService _pinsService;
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    private readonly ILogger<MapItemProvider> _log;
    private readonly IEventFacade _eventFacade;
    private readonly IClusterInfoProvider _clusterInfoProvider;
    private readonly IMapItemLocationRepository _mapItemLocationRepository;
    private readonly IServerGroups _groups;
    /// <summary>
    /// Completed in the finally block of InitializeMapItems, so the event handlers continue even
    /// after a failed initial load.
    /// </summary>
    private readonly ExtendedTaskCompletionSource _initializationGuard = new();
    /// <summary>
    /// Guards both _mapItemModels and _mapItemModelsByZoomLevel; readers and writers of either take
    /// it.
    /// </summary>
    private readonly AsyncLock _pinUpdateLock = new();
    private readonly IZoomLevelScalingRepository _zoomLevelScalingRepository;
    private readonly ICrashReporting _crashReporting;
    /// <summary>
    /// Flat list of pin models, one per pin that has a map location; single-pin updates swap in a
    /// new array rather than editing this one.
    /// </summary>
    private MapItem[] _mapItemModels;
    /// <summary>
    /// Keyed by zoom level; each value holds the cluster models for that level followed by the pins
    /// no cluster claimed.
    /// </summary>
    private readonly Dictionary<int, MapItem[]> _mapItemModelsByZoomLevel;

    public MapItemProvider(
        IPinsService pinsService,
        IMapConfigurationProvider mapConfigurationProvider,
        IClusterInfoProvider clusterInfoProvider,
        IMapItemLocationRepository mapItemLocationRepository,
        IServerGroups groups,
        ICrashReporting crashReporting,
        IZoomLevelScalingRepository zoomLevelScalingRepository,
        ILogger<MapItemProvider> log,
        IEventFacade eventFacade)
    {
        _mapItemModels = Array.Empty<MapItem>();
        _mapItemModelsByZoomLevel = new Dictionary<int, MapItem[]>();
        _pinsService = pinsService;
        _mapConfigurationProvider = mapConfigurationProvider;
        _clusterInfoProvider = clusterInfoProvider;
        _mapItemLocationRepository = mapItemLocationRepository;
        _groups = groups;
        _crashReporting = crashReporting;
        _zoomLevelScalingRepository = zoomLevelScalingRepository;
        _log = log;
        _eventFacade = eventFacade;
    }

    public event EventHandler<MapItemUpdatedEventArgs>? MapItemUpdated;

    public event EventHandler? MapItemsUpdated;

    /// <summary>
    /// An event handler has to return void, so failures are caught and logged here; an exception
    /// escaping an async void method has no caller to observe it.
    /// </summary>
    private async void PinsServiceOnPinsStatesChanged(object? sender, Pin[] pins)
    {
        try
        {
            await PinsServiceOnPinsStatesChangedInternal(pins);
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Failed to get map pins");
        }
    }

    private async Task PinsServiceOnPinsStatesChangedInternal(Pin[] pins)
    {
        await _initializationGuard.Task;
        await _pinUpdateLock.RunLocked(() =>
        {
            // Pins that CreatePinModel rejects, because they are null or have no location, are
            // dropped rather than kept as nulls.
            _mapItemModels = pins.Select(CreatePinModel).Where(newPin => newPin is not null).Cast<MapItem>().ToArray();
            return Task.CompletedTask;
        });
        // Runs after the lock is released because RenewZoomLevelCache takes the same lock itself.
        await RenewZoomLevelCache();
        MapItemsUpdated?.Invoke(this, EventArgs.Empty);
    }

    private async void PinsServiceOnPinStateChanged(object? sender, PinStateChangedEventArgs args)
    {
        try
        {
            await PinsServiceOnPinStateChangedInternal(args);
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Failed to update map pins");
        }
    }

    private async Task PinsServiceOnPinStateChangedInternal(PinStateChangedEventArgs args)
    {
        // Single-pin updates wait for the initial load before taking the lock, which the load
        // needs to finish.
        await _initializationGuard.Task;
        await _pinUpdateLock.RunLocked(async () =>
        {
            var updatedItem = UpdateMapItemByPin(args.Pin);
            if (updatedItem is null)
            {
                return;
            }

            // Captured for the event arguments before the properties of the item and the cache are
            // updated.
            var isDisconnecting = updatedItem.State == MapItemStates.Disconnecting;
            if (updatedItem.State == MapItemStates.Passive)
            {
                // Only the flat list is reset here; the zoom-level cache changes only for the
                // items that match updatedItem, further down.
                _mapItemModels.ForEach(item => item.State = MapItemStates.Passive);
            }

            UpdateMapItemProperties(updatedItem);
            // This already runs inside the lock, so it reads the cache through GetMapItemsLogic
            // rather than GetMapItems, which would take the lock again.
            RenewZoomLevelCacheStatesForUpdatedItemClusters(updatedItem);

            MapItemUpdated?.Invoke(this, new MapItemUpdatedEventArgs(updatedItem, isDisconnecting));
        });
    }

    private async Task InitializeMapItems()
    {
        // Subscribing before the load means changes raised during it are not missed; their
        // handlers simply wait on the guard.
        _pinsService.PinStateChanged += PinsServiceOnPinStateChanged;
        _pinsService.PinsStatesChanged += PinsServiceOnPinsStatesChanged;
        try
        {
            using (await _pinUpdateLock.LockAsync())
            {
                // GetPins is awaited while the lock is held, so readers wait for the first list
                // rather than seeing a partial one.
                _mapItemModels = ConvertPinsToMapItems(await _pinsService.GetPins());
            }

            await RenewZoomLevelCache();
        }
        catch (Exception exp)
        {
            _log.LogError(exp, "Failed to initialize map items");
            _crashReporting.SendException(new MapItemsException(exp.Message, exp)).SafeIgnore();
        }
        finally
        {
            // Done in finally so that a failed load never leaves the waiting handlers blocked on
            // the guard.
            _initializationGuard.TrySetResult();
        }
    }

    /// <summary>
    /// Returns the cached array for that level, or an empty array when the level was never built,
    /// for example before initialization.
    /// </summary>
    public async Task<MapItem[]> GetMapItems(int zoomLevel)
    {
        using (await _pinUpdateLock.LockAsync())
        {
            return GetMapItemsLogic(zoomLevel);
        }
    }

    private MapItem[] GetMapItemsLogic(int zoomLevel)
    {
        if (_mapItemModelsByZoomLevel.TryGetValue(zoomLevel, out var mapItems))
        {
            return mapItems;
        }
        return Array.Empty<MapItem>();
    }

    private MapItem[] ConvertPinsToMapItems(Pin[] pins)
    {
        return pins.Select(CreatePinModel).Where(pinModel => pinModel is not null).Cast<MapItem>().ToArray();
    }

    /// <summary>
    /// Returns null for a null pin or when the repository gives no PointDouble location for the
    /// current map configuration; callers filter these out.
    /// </summary>
    private PinModel? CreatePinModel(Pin pin)
    {
        if (pin is null)
        {
            return null;
        }

        var mapConfiguration = _mapConfigurationProvider.GetMapConfiguration();
        if (_mapItemLocationRepository.GetPinLocation(pin, mapConfiguration) is not PointDouble location)
        {
            return null;
        }

        var pinModel = new PinModel(
            x: location.X,
            y: location.Y,
            country: pin.Country,
            name: pin.DisplayName,
            originalName: pin.OriginalName,
            state: pin.State);

        // City pins look up their server group by name when clicked; any other pin connects by its
        // country.
        pinModel.Action = pin.IsCity
            ? () => ConnectToCityAction(pin.OriginalName)
            : () => ConnectToCountryAction(pin.Country);
        return pinModel;
    }

    private Task ConnectToCountryAction(ICountryServerGroup country)
    {
        var connectParameters = new UiConnectParameters
        {
            Query = country.Query(),
            ConnectionType = ConnectionType.Country,
            AnalyticsData = new ConnectAnalyticsData { Origin = ConnectOrigin.Map },
        };
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectParameters));
        return Task.CompletedTask;
    }

    private async Task ConnectToCityAction(string city)
    {
        // First throws when no group's Name equals the city; the lookup happens at click time, not
        // when the model is built.
        var myCountryAndCityName = (await _groups.Groups()).First(r => r.Name == city);
        var connectParameters = new UiConnectParameters
        {
            Query = myCountryAndCityName.Query(),
            ConnectionType = ConnectionType.City,
            AnalyticsData = new ConnectAnalyticsData { Origin = ConnectOrigin.Map },
        };
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectParameters));
    }

    private MapItem? GetMapItemByPin(Pin pin)
    {
        return _mapItemModels.FirstOrDefault(p => p.OriginalName == pin.OriginalName);
    }

    /// <summary>
    /// Works on a copy: the old item that has the same OriginalName is removed and the new model
    /// appended. If the pin now has no model, the old item is only removed and null is returned, so
    /// the caller skips the rest of the update.
    /// </summary>
    private MapItem? UpdateMapItemByPin(Pin pin)
    {
        var mapItem = GetMapItemByPin(pin);
        var mapItemModels = new List<MapItem>(_mapItemModels);
        if (mapItem is not null)
        {
            mapItemModels.Remove(mapItem);
        }

        var pinModel = CreatePinModel(pin);
        if (pinModel is not null)
        {
            mapItemModels.Add(pinModel);
        }

        _mapItemModels = mapItemModels.ToArray();
        return pinModel;
    }

    /// <summary>
    /// With no clusters for the level, the input array is returned as is. Otherwise each cluster
    /// claims matching pins from a shared working list, so a pin can belong to at most one cluster.
    /// The result lists the clusters first and then the unclaimed pins.
    /// </summary>
    private async Task<MapItem[]> BuildClustersForZoomLevel(int zoomLevel, MapItem[] mapItems)
    {
        Cluster[] clusters = await _clusterInfoProvider.GetClustersForZoomLevel(zoomLevel);

        if (clusters.Length == 0)
        {
            return mapItems;
        }

        var result = new List<MapItem>(mapItems.Length);
        List<ClusterModel> clusterModels = new(clusters.Length);
        var mapItemsToClusterize = mapItems.ToList();
        foreach (var cluster in clusters)
        {
            var clusterModel = cluster.ClusterType switch
            {
                ClusterTypes.Small => CreateSmallClusterModel(cluster),
                ClusterTypes.Medium => CreateMediumClusterModel(cluster),
                ClusterTypes.Big => CreateBigClusterModel(cluster),
                ClusterTypes.Huge => CreateHugeClusterModel(cluster),
                _ => throw new ArgumentOutOfRangeException(),
            };
            // Example: a cluster naming "A", "B" and "X" while only A and B have pins ends with
            // two locations, and A and B leave the working list.
            foreach (var country in cluster.ClusteredItems)
            {
                // Names are compared case-insensitively with OriginalName, and only the first
                // match is taken.
                var mapItem = mapItemsToClusterize.FirstOrDefault(c =>
                    c.OriginalName.EqualsIgnoringCase(country));

                if (mapItem is null)
                {
                    continue;
                }
                clusterModel.ClusteredLocations.Add(mapItem);
                mapItemsToClusterize.Remove(mapItem);
            }

            // A cluster that found fewer than two pins is discarded and its pin goes back to the
            // end of the working list, so a single pin is shown on its own.
            if (clusterModel.ClusteredLocations.Count < 2)
            {
                mapItemsToClusterize.AddRange(clusterModel.ClusteredLocations);
            }
            else
            {
                InitializeClusterModelState(clusterModel);
                UpdateClusterModelProperties(clusterModel);
                UpdateClusterAction(clusterModel);
                clusterModels.Add(clusterModel);
            }
        }
        result.AddRange(clusterModels);
        result.AddRange(mapItemsToClusterize);
        return result.ToArray();
    }

    /// <summary>
    /// A cluster gets a connect action only when it stands for exactly all the pins of one country,
    /// which is the country of its first represented item; any other cluster has no action.
    /// </summary>
    private void UpdateClusterAction(ClusterModel cluster)
    {
        var firstMapItem = cluster.RepresentedItems.FirstOrDefault();
        if (firstMapItem is PinModel firstPinModel
            && AreAllClusterCitiesClustered(cluster, firstPinModel.Country.CountryCode))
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
        return CheckIfClusterContainsOnlyOneCountryMapItems(cluster, countryCode)
               && DoesClusterContainAllCountryPins(cluster, countryCode);
    }

    private bool CheckIfClusterContainsOnlyOneCountryMapItems(ClusterModel cluster, string countryCodeToCheck)
    {
        foreach (var mapItem in cluster.RepresentedItems)
        {
            if (mapItem is not PinModel pin || pin.Country.CountryCode != countryCodeToCheck)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts the PinModels in the flat list that have this country code and compares the total
    /// with the cluster's represented count. Example: a country with three city pins matches a
    /// cluster that represents all three, but not one that represents two.
    /// </summary>
    private bool DoesClusterContainAllCountryPins(ClusterModel cluster, string firstPinModelCountryCode)
    {
        return _mapItemModels.Count(
                mapItem => mapItem is PinModel pin && pin.Country.CountryCode == firstPinModelCountryCode)
               == cluster.RepresentedItems.Count;
    }


    private ClusterModel CreateSmallClusterModel(Cluster cluster) =>
        new ClusterModel(cluster.ClusterName, cluster.Location.X, cluster.Location.Y);

    private ClusterModel CreateMediumClusterModel(Cluster cluster) =>
        new MediumClusterModel(cluster.ClusterName, cluster.Location.X, cluster.Location.Y);

    private ClusterModel CreateBigClusterModel(Cluster cluster) =>
        new BigClusterModel(cluster.ClusterName, cluster.Location.X, cluster.Location.Y);

    private ClusterModel CreateHugeClusterModel(Cluster cluster) =>
        new HugeClusterModel(cluster.ClusterName, cluster.Location.X, cluster.Location.Y);

    /// <summary>
    /// Clears the cache and rebuilds every level while holding the lock, awaiting the cluster
    /// provider for each level, so GetMapItems waits until all levels are present.
    /// </summary>
    private async Task RenewZoomLevelCache()
    {
        using (await _pinUpdateLock.LockAsync())
        {
            _mapItemModelsByZoomLevel.Clear();
            await ExecuteForEachZoomLevel(async zoomLevel =>
            {
                var clusterMapItems = await BuildClustersForZoomLevel(zoomLevel, _mapItemModels);
                _mapItemModelsByZoomLevel.Add(zoomLevel, clusterMapItems.ToArray());
            });
        }
    }

    /// <summary>
    /// Edits the cached items in place rather than rebuilding them: first a cluster that Represents
    /// the updated item, otherwise an item equal to it. The cluster's own entry for the item and
    /// the cluster's action are refreshed as well.
    /// </summary>
    private void RenewZoomLevelCacheStatesForUpdatedItemClusters(MapItem updatedItem)
    {
        ExecuteForEachZoomLevel(zoomLevel =>
        {
            var clusterItems = GetMapItemsLogic(zoomLevel);
            var mapItem = clusterItems.OfType<ClusterModel>().FirstOrDefault(c => c.Represents(updatedItem))
                         ?? clusterItems.FirstOrDefault(p => p.Equals(updatedItem));

            if (mapItem is not null)
            {
                mapItem.State = updatedItem.State;
            }

            if (mapItem is ClusterModel clusterModel)
            {
                clusterModel.ClusteredLocations.FirstOrDefault(updatedItem.Equals)?.SetState(updatedItem.State);
                UpdateClusterAction(clusterModel);
            }

            // Also called when no match was found; UpdateMapItemProperties does nothing for null.
            UpdateMapItemProperties(mapItem);
        });
    }

    /// <summary>
    /// Clusters recompute their flags. A pin on a virtual server gets its country name plus the
    /// localized "recommended" suffix, and any other pin keeps its name.
    /// </summary>
    private void UpdateMapItemProperties(MapItem? mapItem)
    {
        if (mapItem is ClusterModel clusterModel)
        {
            UpdateClusterModelProperties(clusterModel);
            return;
        }
        if (mapItem is PinModel pinModel)
        {
            pinModel.DisplayName = pinModel.Country.IsVirtualServer
                ? pinModel.Country.Name + " - " + TranslationKeys.Recommended.GetEnumValue()
                : pinModel.DisplayName;
        }
    }

    private void UpdateClusterModelProperties(ClusterModel cluster)
    {
        // Only the passive and connected states change anything; a disconnecting cluster keeps its
        // current flags.
        switch (cluster.State)
        {
            case MapItemStates.Passive:
                cluster.Zoomable = GetIsClusterZoomable(cluster);
                break;
            case MapItemStates.Connected:
                if (cluster.ClusteredLocations.FirstOrDefault(item => item.State == MapItemStates.Connected) is not null)
                {
                    cluster.ClustersAllCities = ConnectedClusterClustersAllCities(cluster);
                }
                break;
        }
    }

    /// <summary>
    /// A cluster that covers a whole single country cannot be zoomed into; any other cluster can.
    /// </summary>
    private bool GetIsClusterZoomable(ClusterModel cluster)
    {
        if (cluster.RepresentedItems[0] is PinModel pinModel
            && AreAllClusterCitiesClustered(cluster, pinModel.Country.CountryCode))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the first connected location is a pin and the cluster covers every pin of that
    /// pin's country.
    /// </summary>
    private bool ConnectedClusterClustersAllCities(ClusterModel cluster)
    {
        if (cluster.ClusteredLocations
            .FirstOrDefault(item => item.State == MapItemStates.Connected) is PinModel pinModel
            && AreAllClusterCitiesClustered(cluster, pinModel.Country.CountryCode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The range is inclusive; min 2 and max 5 give levels 2, 3, 4 and 5, and a min above max runs
    /// nothing.
    /// </summary>
    private void ExecuteForEachZoomLevel(Action<int> action)
    {
        var maxZoomLevel = _zoomLevelScalingRepository.GetMaxZoomLevel();
        var minZoomLevel = _zoomLevelScalingRepository.GetMinZoomLevel();
        for (var zoomLevel = minZoomLevel; zoomLevel <= maxZoomLevel; zoomLevel++)
        {
            action.Invoke(zoomLevel);
        }
    }

    /// <summary>
    /// Same range as the synchronous version, but each level is awaited before the next one starts,
    /// so the cache is never filled concurrently.
    /// </summary>
    private async Task ExecuteForEachZoomLevel(Func<int, Task> action)
    {
        var maxZoomLevel = _zoomLevelScalingRepository.GetMaxZoomLevel();
        var minZoomLevel = _zoomLevelScalingRepository.GetMinZoomLevel();
        for (var zoomLevel = minZoomLevel; zoomLevel <= maxZoomLevel; zoomLevel++)
        {
            await action.Invoke(zoomLevel);
        }
    }

    /// <summary>
    /// Connected takes priority over disconnecting, which takes priority over passive. A cluster
    /// with one connected pin and one disconnecting pin becomes Connected.
    /// </summary>
    private void InitializeClusterModelState(ClusterModel cluster)
    {
        if (cluster.ClusteredLocations.Any(item => item.State == MapItemStates.Connected))
        {
            cluster.State = MapItemStates.Connected;
        }
        else if (cluster.ClusteredLocations.Any(item => item.State == MapItemStates.Disconnecting))
        {
            cluster.State = MapItemStates.Disconnecting;
        }
        else
        {
            cluster.State = MapItemStates.Passive;
        }
    }

    /// <summary>
    /// Called by the startup pipeline; this is the only place the initial load is started.
    /// </summary>
    public Task OnAfterStartup()
    {
        return InitializeMapItems();
    }

    /// <summary>
    /// Removes the two handlers added in InitializeMapItems.
    /// </summary>
    public void Dispose()
    {
        _pinsService.PinStateChanged -= PinsServiceOnPinStateChanged;
        _pinsService.PinsStatesChanged -= PinsServiceOnPinsStatesChanged;
    }
}
