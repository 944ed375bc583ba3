/*
 * Drives a map screen: it loads the map configuration at startup, picks the remote map for the
 * current theme, keeps the bound MapItems collection in step with the item provider, and turns
 * clicks, double clicks and zoom commands into zoom and pan requests. Zoom and pan requests are
 * published through the event facade, and the Handle methods pass incoming requests of those types
 * to delegates the view can attach. OnAfterStartup must finish before OnViewLoaded sets the
 * initial zoom and position, which is enforced by awaiting a completion signal. A single click
 * waits one double-click interval so that a following double click can cancel it. An async lock
 * keeps item redraws and delayed click handling from overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Theming;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using LorbeRel.Application.UIServices.Theming;
using LorbeRel.Application.Services.Map;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.UIServices.Map;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map.MapItems;
using LorbeRel.Application.ViewModels.Map.Messages;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Map;

public class MapViewModel
    : Screen,
        IAfterStartup,
        IDisposable,
        IUiEventHandler<ThemeChangedMessage>,
        IUiEventHandler<AnimatedZoomToPointRequest>,
        IUiEventHandler<AnimatedPanToPointRequest>,
        IUiEventHandler<AnimatedZoomToCenterRequest>,
        IUiEventHandler<ZoomToCenterRequest>,
        IUiEventHandler<PanToPointRequest>
{
    private readonly ICrashReporting _crashReporting;
    private readonly IApplicationEvents _applicationEvents;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<MapViewModel> _log;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Single clicks wait this long before acting, so a second click that becomes a double click
    /// can cancel the pending single click first.
    /// </summary>
    private readonly TimeSpan _clickWaitDelay = SystemInformation.GetDoubleClickInterval();
    /// <summary>
    /// Completed at the end of OnAfterStartup and awaited by OnViewLoaded, so MapConfiguration is
    /// loaded before the initial zoom and pan use it. Completing it twice throws, so OnAfterStartup
    /// may only run once.
    /// </summary>
    private readonly TaskCompletionSource<bool> _settingsReady = new();
    /// <summary>
    /// Held while MapItems is replaced and while a delayed click is acted on, so a click never
    /// works against a half-rebuilt collection.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IMapItemProvider _mapItemProvider;
    private readonly IZoomLevelScalingRepository _scalingRepository;
    private readonly IWriteableOptions<MapSettings> _options;
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    private readonly ILocationProvider _locationProvider;
    /// <summary>
    /// Item last acted on by a single click; its position is persisted when the application is
    /// deactivated.
    /// </summary>
    private MapItem? _lastSelectedMapItem;
    /// <summary>
    /// Compared by reference with the selected item, so the same item is not written to the options
    /// twice in a row.
    /// </summary>
    private MapItem? _lastSavedMapItem;
    /// <summary>
    /// Replaced after every cancel, so each new click gets a fresh token while tokens handed to
    /// earlier clicks stay cancelled.
    /// </summary>
    private CancellationTokenSource _mapClickCancellationTokenSource = new();
    private Theme _currentTheme;
    private Action<AnimatedZoomToPointRequest>? _animatedZoomToPointRequested;
    private Action<AnimatedPanToPointRequest>? _animatedPanToPointRequested;
    private Action<AnimatedZoomToCenterRequest>? _animatedZoomToCenterRequested;
    private Action<ZoomToCenterRequest>? _zoomToCenterRequested;
    private Action<PanToPointRequest>? _panToPointRequested;
    private MapConfiguration? _mapConfiguration;
    private double _mapScale;
    private int _zoomLevel;
    private string? _activeFallbackMapLocation;
    private string? _activeMapLocation;
    private double _mouseOnMapX;
    private double _mouseOnMapY;
    private double _minScale;
    private double _maxScale;

    public BindableCollection<MapItem> MapItems { get; } = [];

    public MapViewModel(
        IMapItemProvider mapItemProvider,
        IAppSettingsManager appSettingsManager,
        IWriteableOptions<MapSettings> options,
        IMapConfigurationProvider mapConfigurationProvider,
        ICrashReporting crashReporting,
        ILocationProvider locationProvider,
        IApplicationEvents applicationEvents,
        IEventFacade eventFacade,
        IZoomLevelScalingRepository scalingRepository,
        ILogger<MapViewModel> log,
        ILoggerFactory loggerFactory
    )
    {
        _mapItemProvider = mapItemProvider;
        _options = options;
        _mapConfigurationProvider = mapConfigurationProvider;
        _crashReporting = crashReporting;
        _locationProvider = locationProvider;
        _applicationEvents = applicationEvents;
        _eventFacade = eventFacade;
        _scalingRepository = scalingRepository;
        _log = log;
        _loggerFactory = loggerFactory;
        // Logger handed to the view under a fixed category name instead of this class's type name.
        ZoomLogger = _loggerFactory.CreateLogger("MapZoomControl");
        // Watches this view model's own notifications so that MapScale changes can recompute the
        // zoom level used for clusters.
        PropertyChanged += OnPropertyChanged;
    }

    public double AnimationDurationInSeconds => 0.4;
    public double ScrollZoomStep => 1.2;
    public ILogger ZoomLogger { get; }
    /// <summary>
    /// Static, so it holds the value from the most recently loaded configuration across all
    /// instances.
    /// </summary>
    public static double DefaultScale { get; private set; }

    /// <summary>
    /// Each request delegate raises a change notification when replaced, so a binding can attach
    /// the view's handler; the matching Handle method invokes it.
    /// </summary>
    public Action<AnimatedZoomToPointRequest>? AnimatedZoomToPointRequested
    {
        get => _animatedZoomToPointRequested;
        set
        {
            if (Equals(_animatedZoomToPointRequested, value))
            {
                return;
            }

            _animatedZoomToPointRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public Action<AnimatedPanToPointRequest>? AnimatedPanToPointRequested
    {
        get => _animatedPanToPointRequested;
        set
        {
            if (Equals(_animatedPanToPointRequested, value))
            {
                return;
            }

            _animatedPanToPointRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public Action<AnimatedZoomToCenterRequest>? AnimatedZoomToCenterRequested
    {
        get => _animatedZoomToCenterRequested;
        set
        {
            if (Equals(_animatedZoomToCenterRequested, value))
            {
                return;
            }

            _animatedZoomToCenterRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public Action<ZoomToCenterRequest>? ZoomToCenterRequested
    {
        get => _zoomToCenterRequested;
        set
        {
            if (Equals(_zoomToCenterRequested, value))
            {
                return;
            }

            _zoomToCenterRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public Action<PanToPointRequest>? PanToPointRequested
    {
        get => _panToPointRequested;
        set
        {
            if (Equals(_panToPointRequested, value))
            {
                return;
            }

            _panToPointRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public MapConfiguration? MapConfiguration
    {
        get => _mapConfiguration;
        set
        {
            if (EqualityComparer<MapConfiguration?>.Default.Equals(_mapConfiguration, value))
            {
                return;
            }

            _mapConfiguration = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Every change reaches OnPropertyChanged, which recomputes clusters for the new scale. The
    /// exact equality check means any floating-point difference counts as a change.
    /// </summary>
    public double MapScale
    {
        get => _mapScale;
        set
        {
            if (_mapScale == value)
            {
                return;
            }

            _mapScale = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Cluster level used to fetch map items; it is kept apart from MapScale and only moves when a
    /// scale crosses a mapping's thresholds or a click raises it.
    /// </summary>
    public int ZoomLevel
    {
        get => _zoomLevel;
        set
        {
            if (_zoomLevel == value)
            {
                return;
            }

            _zoomLevel = value;
            NotifyOfPropertyChange();
        }
    }

    public string? ActiveFallbackMapLocation
    {
        get => _activeFallbackMapLocation;
        set
        {
            if (string.Equals(_activeFallbackMapLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _activeFallbackMapLocation = value;
            NotifyOfPropertyChange();
        }
    }

    public string? ActiveMapLocation
    {
        get => _activeMapLocation;
        set
        {
            if (string.Equals(_activeMapLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _activeMapLocation = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Read by HandleDoubleClick as the point to zoom toward.
    /// </summary>
    public double MouseOnMapX
    {
        get => _mouseOnMapX;
        set
        {
            if (_mouseOnMapX == value)
            {
                return;
            }

            _mouseOnMapX = value;
            NotifyOfPropertyChange();
        }
    }

    public double MouseOnMapY
    {
        get => _mouseOnMapY;
        set
        {
            if (_mouseOnMapY == value)
            {
                return;
            }

            _mouseOnMapY = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Returned by GetScaleForZoomLevel for the minimum zoom level and below it; set from the
    /// configuration.
    /// </summary>
    public double MinScale
    {
        get => _minScale;
        set
        {
            if (_minScale == value)
            {
                return;
            }

            _minScale = value;
            NotifyOfPropertyChange();
        }
    }

    public double MaxScale
    {
        get => _maxScale;
        set
        {
            if (_maxScale == value)
            {
                return;
            }

            _maxScale = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Order matters: configuration first, then the themed map, then event subscriptions, and only
    /// then the ready signal that releases OnViewLoaded.
    /// </summary>
    public async Task OnAfterStartup()
    {
        LoadConfiguration(_mapConfigurationProvider.GetMapConfiguration());
        await SetRemoteMap();

        _applicationEvents.Deactivated += OnApplicationDeactivated;
        _mapItemProvider.MapItemUpdated += MapItemProviderOnMapItemUpdated;
        _mapItemProvider.MapItemsUpdated += MapItemProviderOnMapItemsUpdated;

        _settingsReady.SetResult(true);
    }

    /// <summary>
    /// Stores the theme before reloading, because SetRemoteMap chooses the map from _currentTheme.
    /// </summary>
    public async Task Handle(ThemeChangedMessage message, CancellationToken cancellationToken)
    {
        _currentTheme = message.Theme;
        await SetRemoteMap();
    }

    /// <summary>
    /// As an async void override, an exception here could not reach the caller, so all failures are
    /// logged instead. The zoom level is set before the position because UpdateMapItems fills
    /// MapItems, which TryFocusActiveConnectionMapItem then searches for a connected item.
    /// </summary>
    protected override async void OnViewLoaded(object view)
    {
        try
        {
            await _settingsReady.Task;
            await SetInitialZoomLevel(_options.CurrentValue.SavedZoomLevel);
            await SetInitialPosition();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to set initial map position");
        }
    }

    /// <summary>
    /// Only the first click of a sequence starts the delayed handling; a second click arrives as a
    /// double click and cancels it. Handled is set only when a map item was actually acted on.
    /// </summary>
    public async Task OnMouseClick(MouseButtonEventArgs e)
    {
        if (e.ClickCount == 1)
        {
            // The data context of the element directly under the mouse identifies the clicked
            // item; it is null when that element is not a FrameworkElement.
            var clickedItemDataContext = (e.MouseDevice.DirectlyOver as FrameworkElement)?.DataContext;
            e.Handled = await HandleSingleClickEvent(clickedItemDataContext);
        }
    }

    /// <summary>
    /// Any button's double click is marked handled, but only the left button zooms in.
    /// </summary>
    public async Task OnMouseDoubleClick(MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
        {
            await HandleDoubleClickEvent();
        }

        e.Handled = true;
    }

    /// <summary>
    /// Zooms one level past the level that contains the current MapScale, targeting the middle of
    /// that level's scale range, around the view center.
    /// </summary>
    public async Task ZoomIn()
    {
        var scale = GetScaleForZoomLevel(GetCurrentZoomLevel() + 1);
        await _eventFacade.PublishOnUIThreadAsync(new AnimatedZoomToCenterRequest(scale));
    }

    public async Task ZoomOut()
    {
        var scale = GetScaleForZoomLevel(GetCurrentZoomLevel() - 1);
        await _eventFacade.PublishOnUIThreadAsync(new AnimatedZoomToCenterRequest(scale));
    }

    public async Task<bool> HandleSingleClickEvent(object? clickedItemDataContext)
    {
        // A new single click supersedes any click still waiting out its delay.
        CancelProcessingOfMapClicks();
        return await ExecuteClickAfterDelay(clickedItemDataContext, _mapClickCancellationTokenSource.Token);
    }

    public async Task HandleDoubleClickEvent()
    {
        // Cancelling here stops the first click of the double click from also running as a single
        // click.
        CancelProcessingOfMapClicks();
        await HandleDoubleClick();
    }

    public void Dispose()
    {
        _mapItemProvider.MapItemUpdated -= MapItemProviderOnMapItemUpdated;
        _mapItemProvider.MapItemsUpdated -= MapItemProviderOnMapItemsUpdated;
    }

    /// <summary>
    /// The old source is cancelled before it is swapped out, so any ExecuteClickAfterDelay awaiting
    /// its token ends and returns false.
    /// </summary>
    private void CancelProcessingOfMapClicks()
    {
        _mapClickCancellationTokenSource.Cancel();
        _mapClickCancellationTokenSource = new CancellationTokenSource();
    }

    private void OnApplicationDeactivated(object? sender, EventArgs e)
    {
        // Nothing is saved until a map item has been clicked at least once.
        if (_lastSelectedMapItem != null)
        {
            SaveCurrentMapItemLocation(_lastSelectedMapItem);
        }
    }

    private void SaveCurrentMapItemLocation(MapItem mapItem)
    {
        if (mapItem == _lastSavedMapItem)
        {
            return;
        }

        // Zoom level and item position are saved together so the next start can restore both.
        _options.Set(m => m.SavedZoomLevel, ZoomLevel);
        _options.Set(m => m.LastFocusedMapItemPosition, new(mapItem.X, mapItem.Y));
        _lastSavedMapItem = mapItem;
    }

    /// <summary>
    /// Priority: a connected item first, then the last saved item position, then the location
    /// reported by the location provider.
    /// </summary>
    private async Task SetInitialPosition()
    {
        if (await TryFocusActiveConnectionMapItem())
        {
            return;
        }

        var pointDouble = _options.CurrentValue.LastFocusedMapItemPosition;
        // A missing position and a default position both fall through to the location-provider
        // branch.
        if (pointDouble?.IsDefault == false)
        {
            await RaiseAnimatedPanToPointRequest(new(pointDouble.X, pointDouble.Y));
        }
        else
        {
            await FocusOnISPProvidedLocation();
        }
    }

    private async Task FocusOnISPProvidedLocation()
    {
        // Needs MapConfiguration, which is set in OnAfterStartup before _settingsReady completes.
        var coordinates = CoordinateConverter.ConvertMercatorToCartesian(
            _locationProvider.CurrentLocation.Coordinates,
            MapConfiguration!.Value
        );
        await RaiseAnimatedPanToPointRequest(new(coordinates.X, coordinates.Y));
    }

    private async Task<bool> TryFocusActiveConnectionMapItem()
    {
        // Only the first connected item is focused if several report that state.
        var activeMapItem = MapItems.FirstOrDefault(l => l.State == MapItemStates.Connected);
        if (activeMapItem != null)
        {
            await RaiseAnimatedPanToPointRequest(new(activeMapItem.X, activeMapItem.Y));
            return true;
        }

        return false;
    }

    private async Task SetRemoteMap()
    {
        var remoteMap = await _mapConfigurationProvider.GetRemoteMapLocationAsync();
        // Only Light and Dark choose a map; any other theme value leaves ActiveMapLocation
        // unchanged.
        switch (_currentTheme)
        {
            case Theme.Light:
                ActiveMapLocation = remoteMap.LightMap;
                break;
            case Theme.Dark:
                ActiveMapLocation = remoteMap.DarkMap;
                break;
        }
    }

    /// <summary>
    /// Clears and refills the bound collection but takes no lock itself; callers must already hold
    /// _lock, as UpdateMapItems and the click path do.
    /// </summary>
    private async Task RedrawMapItems(int zoomLevel)
    {
        var populatedMapItems = await _mapItemProvider.GetMapItems(zoomLevel);
        MapItems.Clear();
        MapItems.AddRange(populatedMapItems);
    }

    private async Task UpdateMapItems()
    {
        // Serialises redraws with each other and with delayed click handling.
        using (await _lock.LockAsync())
        {
            await RedrawMapItems(ZoomLevel);
        }
    }

    // Handling the behaviour when zooming with the mouse wheel - clusters should be updated when the zoom scale reaches the threshold of the respective cluster.
    private async Task UpdateClusters(double newScale)
    {
        // The first mapping whose range contains the new scale and whose level differs from the
        // current one wins. For example, with ZoomLevel 1 and a level-2 mapping covering 0.5 up to
        // 1.0, a new scale of 0.7 sets ZoomLevel to 2 and redraws. If no mapping contains the
        // scale, nothing changes.
        var notifyClusterMaps = _scalingRepository.GetMappings();
        foreach (var notifyClusterMap in notifyClusterMaps)
        {
            if (ZoomLevel != notifyClusterMap.ZoomLevel && ScaleIsBetweenThresholds(newScale, notifyClusterMap))
            {
                ZoomLevel = notifyClusterMap.ZoomLevel;
                await UpdateMapItems();
                break;
            }
        }
    }

    /// <summary>
    /// The range is half-open: a scale equal to the upper threshold belongs to the next mapping,
    /// not this one.
    /// </summary>
    private bool ScaleIsBetweenThresholds(double scale, ZoomLevelScaleMap map) =>
        scale < map.UpperScaleThreshold && scale >= map.LowerScaleThreshold;

    /// <summary>
    /// Only items flagged to take focus are focused. The catch sees only exceptions thrown before
    /// the focus task is handed to SafeIgnore, because errors inside the async method end up in its
    /// task.
    /// </summary>
    private void MapItemProviderOnMapItemUpdated(object? sender, MapItemUpdatedEventArgs e)
    {
        try
        {
            if (e.ShouldGetFocus)
            {
                FocusMapItem(e.MapItem).SafeIgnore();
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to focus map item");
        }
    }

    private async Task FocusMapItem(MapItem mapItem)
    {
        var mapItems = await _mapItemProvider.GetMapItems(ZoomLevel);
        // When the item is part of a cluster at the current zoom level, the view pans to the
        // cluster instead of the hidden item.
        var focusedItem =
            mapItems.FirstOrDefault(fetchedItem => fetchedItem is ClusterModel cluster && cluster.Represents(mapItem))
            ?? mapItem;
        await RaiseAnimatedPanToPointRequest(new(focusedItem.X, focusedItem.Y));
    }

    private async Task RaiseAnimatedPanToPointRequest(Point point)
    {
        await _eventFacade.PublishOnUIThreadAsync(new AnimatedPanToPointRequest(point));
    }

    private void MapItemProviderOnMapItemsUpdated(object? sender, EventArgs e)
    {
        try
        {
            UpdateMapItems().SafeIgnore();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to update map items");
        }
    }

    private async Task<bool> ExecuteClickAfterDelay(
        object? clickedItemDataContext,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            // A cancel during this wait throws TaskCanceledException, which returns false below.
            await Task.Delay(_clickWaitDelay, cancellationToken);
            using (await _lock.LockAsync())
            {
                // Checked again after the lock is acquired, because a newer click may have
                // cancelled this one while it waited for the lock.
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                // Clicks on anything other than a map item, such as empty map space, return false
                // and leave the event unhandled.
                if (clickedItemDataContext is MapItem mapItem)
                {
                    await HandleMapItemClick(mapItem);
                    return true;
                }
            }

            return false;
        }
        catch (TaskCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Error executing click after delay");
            // Errors other than cancellation are logged and also sent to crash reporting before
            // returning false.
            await _crashReporting.SendException(ex, true, true);
            return false;
        }
    }

    private async Task HandleDoubleClick()
    {
        // Bumps the cluster level and redraws before zooming, unless already at the maximum level;
        // the zoom request then waits one animation duration, 0.4 seconds.
        if (ZoomLevel < _scalingRepository.GetMaxZoomLevel())
        {
            ZoomLevel++;
            await UpdateMapItems();
            await Task.Delay(TimeSpan.FromSeconds(AnimationDurationInSeconds));
        }

        // The target scale comes from GetCurrentZoomLevel, which reads MapScale rather than the
        // ZoomLevel just raised.
        await ZoomIn(MouseOnMapX, MouseOnMapY);
    }

    private void LoadConfiguration(MapConfiguration configuration)
    {
        MapConfiguration = configuration;
        // Min and max scale are kept on this instance because GetScaleForZoomLevel clamps to them.
        DefaultScale = configuration.DefaultScale;
        MinScale = configuration.MinScale;
        MaxScale = configuration.MaxScale;
    }

    private async Task SetInitialZoomLevel(int zoomLevel)
    {
        var scaleMap = _scalingRepository.GetMappingWithSpecificZoomLevel(zoomLevel);
        // A mapping level of -1 means no mapping exists for the saved level, so the configured
        // default scale is used; otherwise the level's lower threshold is used. ZoomLevel itself
        // is not assigned here.
        var scale = scaleMap.ZoomLevel == -1 ? MapConfiguration!.Value.DefaultScale : scaleMap.LowerScaleThreshold;
        await _eventFacade.PublishOnUIThreadAsync(new ZoomToCenterRequest(scale));
        await UpdateMapItems();
    }

    private async Task HandleMapItemClick(MapItem mapItem)
    {
        _lastSelectedMapItem = mapItem;

        // Items with their own action run it without waiting and without zooming; all others zoom
        // in and pan to the item.
        if (mapItem.Action is not null)
        {
            mapItem.Action().SafeIgnore();
        }
        else
        {
            if (ZoomLevel < _scalingRepository.GetMaxZoomLevel())
            {
                ZoomLevel++;
                // RedrawMapItems is called directly because ExecuteClickAfterDelay already holds
                // _lock; UpdateMapItems would try to take that lock again while it is held.
                await RedrawMapItems(ZoomLevel);
            }

            await ZoomIn(mapItem.X, mapItem.Y);
            await RaiseAnimatedPanToPointRequest(new(mapItem.X, mapItem.Y));
        }
    }

    private async Task ZoomIn(double x, double y)
    {
        var scale = GetScaleForZoomLevel(GetCurrentZoomLevel() + 1);
        await _eventFacade.PublishOnUIThreadAsync(new AnimatedZoomToPointRequest(scale, new(x, y)));
    }

    /// <summary>
    /// Derived from MapScale, not ZoomLevel. Returns 0 when no mapping contains the current scale.
    /// </summary>
    private int GetCurrentZoomLevel() =>
        _scalingRepository.GetMappings().FirstOrDefault(l => ScaleIsBetweenThresholds(MapScale, l))?.ZoomLevel ?? 0;

    private double GetScaleForZoomLevel(int zoomLevel)
    {
        var map = _scalingRepository.GetMappingWithSpecificZoomLevel(zoomLevel);
        // Levels outside the mapped range clamp to MaxScale above the maximum and MinScale below
        // the minimum.
        if (map.ZoomLevel == -1) // returns default value if it doesn't exist, currently -1
        {
            if (zoomLevel > _scalingRepository.GetMaxZoomLevel())
            {
                return MaxScale;
            }

            if (zoomLevel < _scalingRepository.GetMinZoomLevel())
            {
                return MinScale;
            }
        }

        // The end levels use the configured scale limits instead of the midpoint of their ranges.
        if (zoomLevel == _scalingRepository.GetMinZoomLevel())
        {
            return MinScale;
        }

        if (zoomLevel == _scalingRepository.GetMaxZoomLevel())
        {
            return MaxScale;
        }

        // Other levels get the middle of their range; for thresholds 0.5 and 1.0 that is 0.5 +
        // 0.25 = 0.75.
        var halfOfUpperAndLowerThreshold = (map.UpperScaleThreshold - map.LowerScaleThreshold) / 2;
        return map.LowerScaleThreshold + halfOfUpperAndLowerThreshold;
    }

    public Task Handle(AnimatedZoomToPointRequest notification, CancellationToken cancellationToken)
    {
        // The request is dropped when no delegate is attached.
        _animatedZoomToPointRequested?.Invoke(notification);
        return Task.CompletedTask;
    }

    public Task Handle(AnimatedPanToPointRequest notification, CancellationToken cancellationToken)
    {
        _animatedPanToPointRequested?.Invoke(notification);
        return Task.CompletedTask;
    }

    public Task Handle(AnimatedZoomToCenterRequest notification, CancellationToken cancellationToken)
    {
        _animatedZoomToCenterRequested?.Invoke(notification);
        return Task.CompletedTask;
    }

    public Task Handle(ZoomToCenterRequest notification, CancellationToken cancellationToken)
    {
        _zoomToCenterRequested?.Invoke(notification);
        return Task.CompletedTask;
    }

    public Task Handle(PanToPointRequest notification, CancellationToken cancellationToken)
    {
        _panToPointRequested?.Invoke(notification);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reacts only to MapScale; the cluster update runs without waiting, so several quick scale
    /// changes can start overlapping updates that each take _lock in turn.
    /// </summary>
    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(MapScale))
        {
            UpdateClusters(MapScale).SafeIgnore();
        }
    }
}
