/*
 * Drives a pannable, zoomable map view: it holds the viewport size, the scroll offsets, a square
 * map width derived from the zoom level, and the map items fetched from the item provider for that
 * level. Mouse handlers for dragging, the wheel, double clicks and single clicks change offsets or
 * zoom levels. Single clicks are held back by the system double-click interval. After a zoom
 * change the code reloads items, repositions so a chosen map point stays fixed, and raises a Width
 * notification, because SetZoomLevel writes the backing fields directly. Smooth scrolls set
 * AnimateX/AnimateY, wait a fixed time, then commit the real offsets, whose setters zero the
 * animation values again. Item positions are kept in initial-map units and scaled by
 * Width/InitialWidth. The last selected item's position and zoom level are saved on application
 * deactivation and restored when the view loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Map;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.SystemHelpers;
using LorbeRel.Application.Core.ViewModels.Map.MapItems;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Map;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using PointDouble = LorbeRel.Core.Models.Map.PointDouble;

namespace LorbeRel.Application.Core.ViewModels.Map
{
    public class MapViewModel : ThemeAwareScreen
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Copied once from the map configuration by LoadConfiguration; the zoom bounds must be set
        /// before CalculateZoomLevels builds the scale table.
        /// </summary>
        private double _defaultViewportWidth;
        private double _defaultViewportHeight;
        private double _minimumWidth;
        private double _zoomScaleIncrease;
        private int _maxZoomLevel;
        private int _minZoomLevel;
        private int _defaultZoomLevel;
        /// <summary>
        /// Set while a click-triggered scroll-and-zoom runs, so further default-zoom clicks are
        /// ignored until it finishes.
        /// </summary>
        private bool isAnimating = false;

        private readonly IMapItemProvider _mapItemProvider;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IMapConfigurationProvider _mapConfigurationProvider;
        private readonly IIspInformationProvider _ispInformationProvider;
        /// <summary>
        /// Postpones single-click handling by the system double-click interval;
        /// MouseDoubleClickZoom aborts it so a double click does not also run the single-click
        /// action.
        /// </summary>
        private readonly IDelayedTask _clickWaitTimer;
        /// <summary>
        /// Serialises ExecuteClickAfterDelay runs so two delayed clicks never interleave their
        /// awaits.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();
        private readonly ICrashReporting _crashReporting;
        private readonly IDispatcher _dispatcher;
        private readonly IApplicationEvents _applicationEvents;

        /// <summary>
        /// _clickedMapItem waits for the delayed click, _lastSelectedMapItem is what gets saved on
        /// deactivation, and _lastSavedMapItem lets saving skip a repeat of the same item.
        /// </summary>
        private MapItem _clickedMapItem;
        private MapItem _lastSelectedMapItem;
        private MapItem _lastSavedMapItem;

        /// <summary>
        /// A scroll waits for both values added together: 0.5 + 0.15 = 0.65 seconds before the real
        /// offsets are committed.
        /// </summary>
        public double ScrollAnimationDurationInSeconds => 0.5;
        public double DelayAfterScrollAnimationInSeconds => 0.15;

        /// <summary>
        /// Replaced as a whole by RenderMapItemsLogic on every refresh.
        /// </summary>
        public BindableCollection<MapItem> MapItems { get; } = new BindableCollection<MapItem>();

        public MapViewModel(
            IMapItemProvider mapItemProvider,
            IAppSettingsManager appSettingsManager,
            IMapConfigurationProvider mapConfigurationProvider,
            ICrashReporting crashReporting,
            IIspInformationProvider ispInformationProvider,
            IDelayedTask clickWaitTimer,
            IDispatcher dispatcher,
            IApplicationEvents applicationEvents,
            IThemeManager themeManager)
        {
            // Configuration is loaded first because the viewport defaults below and the zoom
            // bounds used by CalculateZoomLevels come from it.
            LoadConfiguration(mapConfigurationProvider.GetMapConfiguration());
            _viewportWidth = _defaultViewportWidth;
            _viewportHeight = _defaultViewportHeight;
            _mapItemProvider = mapItemProvider;
            _appSettingsManager = appSettingsManager;
            _mapConfigurationProvider = mapConfigurationProvider;
            _crashReporting = crashReporting;
            _ispInformationProvider = ispInformationProvider;
            _clickWaitTimer = clickWaitTimer;
            // The click delay equals the OS double-click interval, so a second click can still
            // arrive and cancel the pending single-click action.
            _clickWaitTimer.SetInterval(TimeSpan.FromMilliseconds(SystemInformation.GetDoubleClickIntervalMilliseconds()));
            _dispatcher = dispatcher;
            _applicationEvents = applicationEvents;
            // Single-item updates carry a focus request; whole-set updates only trigger a reload
            // for the current zoom level.
            _mapItemProvider.MapItemUpdated += async (s, e) => await MapItemProviderOnMapItemUpdated(s, e);
            _mapItemProvider.MapItemsUpdated += async (s, e) => await MapItemProviderOnMapItemsUpdated(s, e);

            CurrentTheme = themeManager.GetCurrentTheme();

            // The scale table must exist before SetZoomLevel, which indexes it; a saved level
            // outside min..max falls back to the default level.
            CalculateZoomLevels();
            SetZoomLevel(_appSettingsManager.Get().SavedZoomLevel);
        }

        private void LoadConfiguration(MapConfiguration configuration)
        {
            InitialWidth = configuration.InitialWidth;
            InitialHeight = configuration.InitialHeight;
            AllowedWidth = configuration.AllowedWidth;
            AllowedHeight = configuration.AllowedHeight;
            _defaultViewportWidth = configuration.DefaultViewportWidth;
            _defaultViewportHeight = configuration.DefaultViewportHeight;
            _minimumWidth = configuration.MinimumWidth;
            _zoomScaleIncrease = configuration.ZoomScaleIncrease;
            _maxZoomLevel = configuration.MaxZoomLevel;
            _minZoomLevel = configuration.MinZoomLevel;
            _defaultZoomLevel = configuration.DefaultZoomLevel;
        }

        /// <summary>
        /// Maps each level from min to max inclusive to its width multiplier; filled once in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<int, double> _scaleForZoomLevel = new Dictionary<int, double>();
        /// <summary>
        /// Target offsets for the scroll animation; they are 0 when no animation is pending,
        /// because every OffsetX, OffsetY or Width assignment resets them.
        /// </summary>
        private double _animateWidth;
        private double _animateY;
        private double _animateX;

        public double AnimateWidth
        {
            get => _animateWidth;
            set => Set(ref _animateWidth, value);
        }

        public double AnimateY
        {
            get => _animateY;
            set => Set(ref _animateY, value);
        }

        public double AnimateX
        {
            get => _animateX;
            set => Set(ref _animateX, value);
        }

        private double _width;
        private double _height;
        private double _offsetX;
        private double _offsetY;
        private double _viewportWidth;
        private double _viewportHeight;
        private double _mousePositionOnViewportX;
        private double _mousePositionOnViewportY;
        /// <summary>
        /// Null means no drag is in progress; StartDragMap sets it and each DragMap call moves it
        /// along.
        /// </summary>
        private Point? _lastDragPoint;
        private double _mouseOnMapX;
        private double _mouseOnMapY;
        private int _zoomLevel;
        private double _initialWidth;
        private double _initialHeight;
        private double _allowedWidth;
        private double _allowedHeight;

        public double InitialWidth
        {
            get => _initialWidth;
            set => Set(ref _initialWidth, value);
        }

        public double InitialHeight
        {
            get => _initialHeight;
            set => Set(ref _initialHeight, value);
        }

        public double AllowedWidth
        {
            get => _allowedWidth;
            set => Set(ref _allowedWidth, value);
        }

        public double AllowedHeight
        {
            get => _allowedHeight;
            set => Set(ref _allowedHeight, value);
        }

        public double ViewportWidth
        {
            get => _viewportWidth;
            set
            {
                // Non-positive sizes are ignored and the previous value stays, keeping the halving
                // and ratio math in the centering code meaningful.
                if (value <= 0) return;
                Set(ref _viewportWidth, value);
            }
        }

        public int ZoomLevel
        {
            get => _zoomLevel;
            set => Set(ref _zoomLevel, value);
        }

        public double ViewportHeight
        {
            get => _viewportHeight;
            set
            {
                if (value <= 0) return;
                Set(ref _viewportHeight, value);
            }
        }

        public double OffsetX
        {
            get => _offsetX;
            set
            {
                // Any direct offset change cancels a pending animation target by zeroing AnimateX
                // and AnimateY first.
                ResetAnimatingOffsets();
                _offsetX = value;
                NotifyOfPropertyChange(nameof(OffsetX));
            }
        }

        public double OffsetY
        {
            get => _offsetY;
            set
            {
                ResetAnimatingOffsets();
                _offsetY = value;
                NotifyOfPropertyChange(nameof(OffsetY));
            }
        }

        public double Width
        {
            get => _width;
            set
            {
                // The map is kept square, so setting Width also sets Height; Height raises its own
                // notification through Set.
                ResetAnimatingOffsets();
                _width = value;
                Height = value;
                NotifyOfPropertyChange(nameof(Width));
            }
        }
        public double Height
        {
            get => _height;
            set => Set(ref _height, value);
        }

        public double MousePositionOnViewportX
        {
            get => _mousePositionOnViewportX;
            set => Set(ref _mousePositionOnViewportX, value);
        }

        public double MousePositionOnViewportY
        {
            get => _mousePositionOnViewportY;
            set => Set(ref _mousePositionOnViewportY, value);
        }

        public double MouseOnMapX
        {
            get => _mouseOnMapX;
            set => Set(ref _mouseOnMapX, value);
        }

        public double MouseOnMapY
        {
            get => _mouseOnMapY;
            set => Set(ref _mouseOnMapY, value);
        }

        private bool _isFullyZoomedOut;

        /// <summary>
        /// Updated only after a successful IncreaseZoomLevel or DecreaseZoomLevel, not by
        /// SetZoomLevel alone, so the level chosen in the constructor does not set it.
        /// </summary>
        public bool IsFullyZoomedOut
        {
            get => _isFullyZoomedOut; 
            set => Set(ref _isFullyZoomedOut, value);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // Items are loaded for the zoom level the constructor took from the saved settings.
            await UpdateMapItems();
        }

        public void ResizeMapItems(SizeChangedEventArgs e)
        {
            // Item sizes are recomputed against the element's new width rather than the current
            // Width.
            ResizeAllMapItems(e.NewSize.Width);
        }

        public void StartDragMap()
        {
            // The start point is read from MousePositionOnViewportX/Y, so those must be updated
            // before this call.
            _lastDragPoint = new Point(MousePositionOnViewportX, MousePositionOnViewportY);
        }

        public void StopDragMap()
        {
            if (!_lastDragPoint.HasValue)
            {
                return;
            }

            _lastDragPoint = null;
        }

        public void DragMap()
        {
            if (!_lastDragPoint.HasValue)
            {
                return;
            }

            var position = new Point(MousePositionOnViewportX, MousePositionOnViewportY);

            // Offsets move opposite to the mouse so the map follows the pointer: going from
            // (100,100) to (130,90) gives OffsetX −30 and OffsetY +10.
            var dragDeltaX = position.X - _lastDragPoint.Value.X;
            var dragDeltaY = position.Y - _lastDragPoint.Value.Y;
            // Storing the new point makes each call apply only the movement since the previous
            // call.
            _lastDragPoint = position;

            OffsetX -= dragDeltaX;
            OffsetY -= dragDeltaY;
        }

        public async Task ResizeMap(SizeChangedEventArgs e)
        {
            // When the viewport is at least as wide as the map, the map grows by one level if it
            // is below the maximum. The Width notification is raised here because SetZoomLevel
            // does not raise it, and items are reloaded for the new level.
            if (Width <= e.NewSize.Width)
            {
                IncreaseZoomLevel();
                NotifyOfPropertyChange(nameof(Width));
                await UpdateMapItems();
                return;
            }

            // Otherwise the offsets shift by half the size change so the centre stays put:
            // shrinking from 800 to 600 wide adds 100 to OffsetX.
            var offsetXFromCenter = (e.PreviousSize.Width - e.NewSize.Width) / 2;
            var offsetYFromCenter = (e.PreviousSize.Height - e.NewSize.Height) / 2;

            OffsetX += offsetXFromCenter;
            OffsetY += offsetYFromCenter;
        }

        public async Task ScrollZoom(MouseWheelEventArgs e)
        {
            var result = await ZoomOnMousePointer(e.Delta > 0);

            if (!result)
            {
                // Event can bubble up, make sure it doesnt unless it is zoomed in/out
                e.Handled = true;
            };
        }

        public async Task MouseDoubleClickZoom(MouseButtonEventArgs args)
        {
            // Stops the single-click action that Click queued for the first click of this double
            // click.
            _clickWaitTimer.Abort();

            await ZoomOnMousePointer(true);

            // Event can bubble up, make sure it doesnt unless it is zoomed in/out
            args.Handled = true;
        }

        private async Task<bool> ZoomOnMousePointer(bool zoomIn)
        {
            // Captured before the change because GetZoomFactor needs the old level when zooming
            // out.
            var previousZoomLevel = ZoomLevel;
            var result = zoomIn ? IncreaseZoomLevel() : DecreaseZoomLevel();

            if (!result)
            {
                // Reassigning the current offsets goes through the setters, which clears any
                // animation target and raises change notifications again.
                ScrollToOffset(OffsetX, OffsetY);
                return false;
            }

            // Items are reloaded for the new level before repositioning.
            await UpdateMapItems();

            var factor = GetZoomFactor(zoomIn, previousZoomLevel);
            // These offsets keep the map point under the mouse under the mouse after the width
            // changes.
            var x = GetOffsetX(MouseOnMapX, MousePositionOnViewportX, factor);
            var y = GetOffsetY(MouseOnMapY, MousePositionOnViewportY, factor);
            ScrollToOffset(x, y);
            // Needed because SetZoomLevel wrote _width directly without notifying.
            NotifyOfPropertyChange(nameof(Width));
            return true;
        }

        public async Task ZoomIn()
        {
            int previousZoomLevel = ZoomLevel;
            if (IncreaseZoomLevel())
            {
                await UpdateMapItems();
                // Keeps the map point at the viewport centre at the centre after the width change.
                RecenterAfterZoom(true, previousZoomLevel);
                NotifyOfPropertyChange(nameof(Width));
            }
        }

        public async Task ZoomOut()
        {
            int previousZoomLevel = ZoomLevel;
            if (DecreaseZoomLevel())
            {
                await UpdateMapItems();
                RecenterAfterZoom(false, previousZoomLevel);
                NotifyOfPropertyChange(nameof(Width));
            }
        }

        private void RecenterAfterZoom(bool zoomedIn, int previousZoomLevel)
        {
            // The viewport centre in map coordinates and in viewport coordinates; GetOffsetX/Y
            // then keep that map point at the centre after scaling.
            var centerInViewBoxX = OffsetX + (ViewportWidth / 2);
            var centerInViewBoxY = OffsetY + (ViewportHeight / 2);
            var centerInViewPortX = ViewportWidth / 2;
            var centerInViewPortY = ViewportHeight / 2;

            var factor = GetZoomFactor(zoomedIn, previousZoomLevel);
            var newOffsetX = GetOffsetX(centerInViewBoxX, centerInViewPortX, factor);
            var newOffsetY = GetOffsetY(centerInViewBoxY, centerInViewPortY, factor);
            ScrollToOffset(newOffsetX, newOffsetY);
        }

        private double GetScaleForZoomLevel(int zoomLevel)
        {
            // Compound growth gives scale = (1 + increase)^(level − 1); with increase 0.5, level 3
            // goes 1 → 1.5 → 2.25, and levels 1 and below give 1.
            var scale = 1.0;
            for (int i = 1; i < zoomLevel; i++)
            {
                scale += scale * _zoomScaleIncrease;
            }

            return scale;
        }

        private void CalculateZoomLevels()
        {
            ForeachZoomLevel(zoomLevel =>
            {
                var scale = GetScaleForZoomLevel(zoomLevel);
                _scaleForZoomLevel.Add(zoomLevel, scale);
            });
        }

        public void SetZoomLevel(int zoomLevel)
        {
            // Out-of-range levels, such as a saved level outside the configured bounds, fall back
            // to the default.
            if (zoomLevel < _minZoomLevel || zoomLevel > _maxZoomLevel)
            {
                zoomLevel = _defaultZoomLevel;
            }

            ZoomLevel = zoomLevel;

            // Backing fields are written directly, so there is no Width/Height notification and no
            // animation reset here; callers raise the Width notification after repositioning.
            _width = _minimumWidth * _scaleForZoomLevel[ZoomLevel];
            _height = _width;
        }

        public bool IncreaseZoomLevel()
        {
            if (ZoomLevel < _maxZoomLevel)
            {
                SetZoomLevel(ZoomLevel + 1);
                EvaluateIfMaxZoomedOut();
                return true;
            }

            return false;
        }

        public bool DecreaseZoomLevel()
        {
            // Zooming out needs a level above the minimum whose lower neighbour is still at least
            // as wide as the viewport. With minimum width 1000, increase 0.5 and viewport 1200,
            // going from level 2 (1500) to level 1 (1000) is refused.
            if (ZoomLevel > _minZoomLevel && _minimumWidth * _scaleForZoomLevel[ZoomLevel - 1] >= ViewportWidth)
            {
                SetZoomLevel(ZoomLevel - 1);
                EvaluateIfMaxZoomedOut();
                return true;
            }

            return false;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The start position is applied once the view is loaded, and the deactivation hook
            // that saves the selection is attached at the same time.
            SetInitialPosition();
            _applicationEvents.Deactivated += OnApplicationDeactivated;
        }

        private void OnApplicationDeactivated(object sender, EventArgs e)
        {
            // Only the item chosen by the last single click is saved; nothing is saved if none was
            // clicked.
            if (_lastSelectedMapItem != null)
            {
                SaveCurrentMapItemLocation(_lastSelectedMapItem);
            }
        }

        private void SetInitialPosition()
        {
            System.Nullable<PointDouble> position = _appSettingsManager.Get().LastFocusedMapItemPosition;

            // A saved position with X or Y equal to zero is treated as absent and falls back to
            // the location-based position.
            if (position.HasValue && position.Value.X != 0 && position.Value.Y != 0)
            {
                // Saved positions are in initial-map units, so they are scaled to the current
                // width and centred in the viewport.
                var translatedCoordinates = TranslateCoordinatesToCurrentDimension(position.Value.X, position.Value.Y);
                OffsetX = translatedCoordinates.X;
                OffsetY = translatedCoordinates.Y;
                // Animate values are assigned after the offsets because each offset setter zeroes
                // them.
                AnimateX = translatedCoordinates.X;
                AnimateY = translatedCoordinates.Y;

                return;
            }

            SetGeoAccurateInitialPosition(_ispInformationProvider.CurrentLocation.Coordinates);
        }

        void SetGeoAccurateInitialPosition(Coordinates coordinates)
        {
            // Coordinates become initial-map pixels, are scaled by the current/initial size ratio,
            // and are shifted by half the viewport so the location lands at its centre.
            PointDouble cartesianPosition = CoordinateConverter.ConvertMercatorToCartesian(coordinates, _mapConfigurationProvider.GetMapConfiguration());
            double xOffset = cartesianPosition.X * (Width / InitialWidth) - ViewportWidth / 2;
            double yOffset = cartesianPosition.Y * (Height / InitialHeight) - ViewportHeight / 2;

            OffsetX = xOffset;
            OffsetY = yOffset;
            AnimateX = xOffset;
            AnimateY = yOffset;
        }


        private void EvaluateIfMaxZoomedOut()
        {
            IsFullyZoomedOut = ZoomLevel == _minZoomLevel;
        }

        private void RedrawMapItems(IList<MapItem> newItems)
        {
            void RedrawMapItemsInMain()
            {
                RenderMapItemsLogic(newItems);
            }

            // Collection changes are routed through the dispatcher at DataBind priority rather
            // than done on the calling context.
            _dispatcher.Invoke(RedrawMapItemsInMain, (int)LorbeRel.Core.Common.DispatcherPriority.DataBind);
        }

        private void RenderMapItemsLogic(IList<MapItem> newItems)
        {
            // Replaces the whole collection, then sizes each item for the current Width.
            MapItems.Clear();
            MapItems.AddRange(newItems);
            this.ResizeAllMapItems(Width);
        }

        private async Task UpdateMapItems()
        {
            // Items depend on ZoomLevel, so this must run after the level changes.
            RedrawMapItems(await _mapItemProvider.GetMapItems(ZoomLevel));
        }

        private async Task MapItemProviderOnMapItemUpdated(object sender, MapItemUpdatedEventArgs e)
        {
            var originalUpdatedMapItem = e.MapItem;
            // At the current zoom the updated item may be shown inside a cluster. The first
            // cluster that represents it is focused instead, falling back to the item itself.
            var viewportUpdatedItem = (await _mapItemProvider.GetMapItems(ZoomLevel))
                .FirstOrDefault(mapItem => mapItem is ClusterModel clusterModel && clusterModel.Represents(e.MapItem));

            var mapItemForViewport = viewportUpdatedItem ?? originalUpdatedMapItem;
            var focusMode = e.FocusMode;

            // Focus modes other than Focus and FocusWithZoom do nothing.
            if (focusMode == MapItemFocusMode.Focus)
            {
                await ScrollToMapLocation(mapItemForViewport);
            }
            else if (focusMode == MapItemFocusMode.FocusWithZoom)
            {
                await ScrollToMapLocationAndZoom(mapItemForViewport);
            }
        }

        private async Task ScrollToMapLocationAndZoom(MapItem mapItem)
        {
            await _dispatcher.InvokeAsync(async () => await ScrollToMapLocationAndZoomLogic(mapItem), (int)LorbeRel.Core.Common.DispatcherPriority.DataBind);
        }

        private async Task ScrollToMapLocationAndZoomLogic(MapItem mapItem)
        {
            // Scrolls to the item first, then zooms step by step up to the maximum level.
            var translatedCoordinates = TranslateCoordinatesToCurrentDimension(mapItem.LeftOffset, mapItem.TopOffset);

            await AnimateScrollToMapPosition(translatedCoordinates);

            var previousZoomLevel = ZoomLevel;
            // Runs once per level from the current to the maximum, and each pass recentres by a
            // single zoom step; previousZoomLevel is only read when zooming out, so it is not
            // updated here.
            for (int i = ZoomLevel; i < _maxZoomLevel; i++)
            {
                IncreaseZoomLevel();
                RecenterAfterZoom(true, previousZoomLevel);
            }

            // Width is notified once after all steps, and items are reloaded for the final level.
            NotifyOfPropertyChange(nameof(Width));

            await UpdateMapItems();
        }

        private async Task MapItemProviderOnMapItemsUpdated(object sender, EventArgs e)
        {
            await UpdateMapItems();
        }

        private async Task ScrollToMapLocation(MapItem mapItem)
        {
            await _dispatcher.InvokeAsync(async () => await ScrollToMapLocationLogic(mapItem), (int)LorbeRel.Core.Common.DispatcherPriority.DataBind);
        }

        private async Task ScrollToMapLocationLogic(MapItem mapItem)
        {
            if (mapItem == null) return;
            var translatedCoordinates = TranslateCoordinatesToCurrentDimension(mapItem.LeftOffset, mapItem.TopOffset);
            await AnimateScrollToMapPosition(translatedCoordinates);
        }

        private async Task AnimateScrollToMapPosition(PointDouble position)
        {
            // Activate visual update animation
            AnimateX = position.X;
            AnimateY = position.Y;

            // Reset instant positioning
            _offsetX = AnimateX;
            // Writing the backing fields skips the setters, which would otherwise zero
            // AnimateX/AnimateY and cancel the animation just started.
            _offsetY = AnimateY;

            await WaitForScrollAnimationToFinish();

            // After the wait the setters commit the same position and zero the animation targets.
            ScrollToOffset(position.X, position.Y);
        }

        private PointDouble TranslateCoordinatesToCurrentDimension(double leftOffset, double topOffset)
        {
            // Example: InitialWidth 1000, Width 2000, leftOffset 300 and viewport width 800 give
            // 300·2 − 400 = 200, which puts the item at the viewport centre.
            double calculatedX = leftOffset * GetWidthRadio() - (ViewportWidth / 2);
            double calculatedY = topOffset * GetHeightRadio() - (ViewportHeight / 2);

            return new PointDouble(calculatedX, calculatedY);
        }

        private void SaveCurrentMapItemLocation(MapItem mapItem)
        {
        
            // Skips saving when the item equals the last saved one, so the zoom level is not saved
            // again for a repeat item.
            if (Equals(mapItem, _lastSavedMapItem))
            {
                return;
            }

            // Stores the item's unscaled position and the current zoom level; SetInitialPosition
            // later rescales the position.
            _appSettingsManager.Save(s =>
            {
                s.LastFocusedMapItemPosition = new PointDouble(
                    mapItem.LeftOffset,
                    mapItem.TopOffset);
                s.SavedZoomLevel = ZoomLevel;
            });

            _lastSavedMapItem = mapItem;
        }

        private void ResizeAllMapItems(double newWidth)
        {
            MapItems.ForEach(mapItem => ResizeMapItem(newWidth, mapItem));
        }

        private void ResizeMapItem(double newWidth, MapItem mapItem)
        {
            // Item sizes shrink as the map grows: InitialWidth 1000 and newWidth 2000 give scale
            // 2, so a 40-wide item becomes 20.
            var calculatedScale = newWidth / InitialWidth;
            var calculatedWidth = mapItem.InitialWidth / calculatedScale;
            var calculatedHeight = mapItem.InitialHeight / calculatedScale;
            mapItem.Width = calculatedWidth;
            mapItem.Height = calculatedHeight;
        }

        private void ResetAnimatingOffsets()
        {
            AnimateX = 0;
            AnimateY = 0;
        }

        public void Click(MapItem mapItem, MouseButtonEventArgs e)
        {
            // Only the first click of a sequence is queued; the second click of a double click is
            // left to MouseDoubleClickZoom.
            if (e.ClickCount != 1) return;

            _clickedMapItem = mapItem;
            _lastSelectedMapItem = mapItem;

            // Triggers delay between click events to find out if another click happens or not
            _clickWaitTimer.Delay(ExecuteClickAfterDelay);
        }

        private async Task ExecuteClickAfterDelay(EventArgs eventArgs)  
        {
            try
            {
                // Inside the lock an item's own Action takes precedence over the default zoom.
                using (await _lock.LockAsync())
                {
                    if (_clickedMapItem == null) return;
                    if (_clickedMapItem?.Action != null)
                        _clickedMapItem?.Action.Invoke();
                    else
                    {
                        // The default zoom needs an IDefaultActionZoom item and no click zoom
                        // already running.
                        if (_clickedMapItem is IDefaultActionZoom zoomItem && !isAnimating)
                        {
                            isAnimating = true;
                            var translatedCoordinates = TranslateCoordinatesToCurrentDimension(_clickedMapItem.LeftOffset, _clickedMapItem.TopOffset);
                            await AnimateScrollToMapPosition(translatedCoordinates);
                            var previousZoomLevel = ZoomLevel;
                            // Single raises one level and Double raises two, but IncreaseZoomLevel
                            // does nothing at the maximum, so fewer steps may happen. Coordinates
                            // are recomputed afterwards because Width changed.
                            switch (zoomItem.ZoomType)
                            {
                                case ZoomType.Single:
                                    IncreaseZoomLevel();
                                    translatedCoordinates = TranslateCoordinatesToCurrentDimension(_clickedMapItem.LeftOffset, _clickedMapItem.TopOffset);
                                    break;
                                case ZoomType.Double:
                                    IncreaseZoomLevel();
                                    IncreaseZoomLevel();
                                    translatedCoordinates = TranslateCoordinatesToCurrentDimension(_clickedMapItem.LeftOffset, _clickedMapItem.TopOffset);
                                    break;
                                default:
                                    // Any other ZoomType throws, and the catch below logs and
                                    // reports it.
                                    throw new ArgumentOutOfRangeException();

                            }
                            ScrollToOffset(translatedCoordinates.X, translatedCoordinates.Y);
                            NotifyOfPropertyChange(nameof(Width));

                            await UpdateMapItems();

                            isAnimating = false;
                        }
                    }
                   
                    // Clearing the item makes a later timer run with nothing queued return early.
                    _clickedMapItem = null;
                }
            }
            catch (Exception e)
            {
                _log.Error("Error executing click after delay", e);
                _crashReporting.SendException(e);
            }
        }

        private async Task WaitForScrollAnimationToFinish()
        {
            await Task.Delay(TimeSpan.FromSeconds(ScrollAnimationDurationInSeconds));

            // Wait for render pass
            await Task.Delay(TimeSpan.FromSeconds(DelayAfterScrollAnimationInSeconds));
        }

        private void ScrollToOffset(double x, double y)
        {
            OffsetX = x;
            OffsetY = y;
        }

        private double GetZoomFactor(bool zoomedIn, int previousZoomLevel)
        {
            if (zoomedIn)
            {
                return _zoomScaleIncrease;
            }

            // For zoom-out the factor is newScale/oldScale − 1, so with increase 0.5 going from
            // level 3 to 2 gives 1.5/2.25 − 1 ≈ −0.333. For zoom-in it is the one-step increase,
            // since each level multiplies by 1 + increase.
            var relativeZoomFactor = 1 - _scaleForZoomLevel[ZoomLevel] / _scaleForZoomLevel[previousZoomLevel];
            return relativeZoomFactor * -1;
        }
        private double GetOffsetX(double viewBoxX, double viewPortX, double factor)
        {
            // The terms reduce to (1 + factor)·viewBoxX − viewPortX, the map point scaled to the
            // new width minus its screen position. For example, viewBoxX 1000, viewPortX 400 and
            // factor 0.5 give 1100.
            var offsetX = factor * viewBoxX - factor * viewPortX + viewBoxX - viewPortX +
                          factor * ViewportWidth * viewPortX / ViewportWidth;
            return offsetX;
        }
        private double GetOffsetY(double viewBoxY, double viewPortY, double factor)
        {
            // Same reduction as GetOffsetX, using the vertical values.
            var offsetY = factor * viewBoxY - factor * viewPortY + viewBoxY - viewPortY +
                          factor * ViewportHeight * viewPortY / ViewportHeight;
            return offsetY;
        }

        private List<MapItem> GetViewportMapItems()
        {
            var viewportMapItems = new List<MapItem>();
            var xRatio = GetWidthRadio();
            var yRatio = GetHeightRadio();

            foreach (MapItem mapItem in MapItems)
            {
                // Positions are scaled to the current map size and tested for overlap with
                // OffsetX..OffsetX+ViewportWidth by OffsetY..OffsetY+ViewportHeight; touching
                // edges count as inside.
                var left = mapItem.LeftOffset * xRatio;
                var top = mapItem.TopOffset * yRatio;
                var inHorizontalViewport = left + mapItem.Width >= OffsetX && left <= (OffsetX + ViewportWidth);
                var inVerticalViewport = top + mapItem.Height >= OffsetY && top <= (OffsetY + ViewportHeight);

                if (inHorizontalViewport && inVerticalViewport)
                {
                    viewportMapItems.Add(mapItem);
                }
            }

            return viewportMapItems;
        }

        private double GetWidthRadio()
        {
            // Current map size over initial map size, used to scale stored item positions.
            return Width / InitialWidth;
        }

        private double GetHeightRadio()
        {
            return Height / InitialHeight;
        }
        private void ForeachZoomLevel(Action<int> action)
        {
            // Bounds are inclusive, so min 1 and max 5 visit five levels.
            for (int zoomLevel = _minZoomLevel; zoomLevel <= _maxZoomLevel; zoomLevel++) 
                action(zoomLevel);
        }

       
    }
}
