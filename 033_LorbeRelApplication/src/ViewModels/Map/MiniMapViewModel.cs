/*
 * Screen for a mini map that turns pin state changes into pan requests. OnAfterStartup loads the
 * map configuration and subscribes weakly to PinStateChanged. When a pin becomes connected, the
 * handler builds a PinModel from the pin's stored location, keeps it as ConnectedPin and invokes
 * the animated pan delegate through the dispatcher. SetFocusOnMap pans without animation to
 * ConnectedPin, or, the first time only, to the location provider's current position, which is
 * converted with the MapConfiguration loaded at startup. Both delegates are invoked with null
 * checks, so nothing happens while they are unset.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Services.Map;
using LorbeRel.Application.UIServices.Map;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map.MapItems;
using LorbeRel.Application.ViewModels.Map.Messages;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.IP;
using PanToPointRequest = LorbeRel.Application.ViewModels.Map.Messages.PanToPointRequest;

namespace LorbeRel.Application.ViewModels.Map;

public class MiniMapViewModel : Caliburn.Micro.Screen, IAfterStartup
{
    private readonly IWriteableOptions<MapSettings> _options;
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    private readonly ILocationProvider _locationProvider;
    private readonly IPinsService _pinsService;
    private readonly IMapItemLocationRepository _mapItemLocationRepository;
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// Stays true until the first fallback pan; after that, SetFocusOnMap does nothing while no pin
    /// is connected.
    /// </summary>
    private bool _firstVisit = true;
    private Action<AnimatedPanToPointRequest> _animatedPanToPointRequested;
    private Action<PanToPointRequest> _panToPointRequested;
    private MapConfiguration _mapConfiguration;
    private MapItem _connectedPin;
    private ILogger<MiniMapViewModel> _logger;

    public MiniMapViewModel(
        IWriteableOptions<MapSettings> options,
        IMapConfigurationProvider mapConfigurationProvider,
        ILocationProvider locationProvider,
        IPinsService pinsService,
        IMapItemLocationRepository mapItemLocationRepository,
        IDispatcher dispatcher,
        ILogger<MiniMapViewModel> logger)
    {
        _options = options;
        _mapConfigurationProvider = mapConfigurationProvider;
        _locationProvider = locationProvider;
        _pinsService = pinsService;
        _mapItemLocationRepository = mapItemLocationRepository;
        _dispatcher = dispatcher;
        Logger = logger;
    }

    /// <summary>
    /// A fixed value of 0.4 seconds; nothing here changes it.
    /// </summary>
    public double AnimationDurationInSeconds => 0.4;

    public Action<AnimatedPanToPointRequest> AnimatedPanToPointRequested
    {
        get => _animatedPanToPointRequested;
        set
        {
            if (Equals(_animatedPanToPointRequested, value))
            {
                return;
            }

            _animatedPanToPointRequested = value;
            NotifyOfPropertyChange(nameof(AnimatedPanToPointRequested));
        }
    }

    public Action<PanToPointRequest> PanToPointRequested
    {
        get => _panToPointRequested;
        set
        {
            if (Equals(_panToPointRequested, value))
            {
                return;
            }

            _panToPointRequested = value;
            NotifyOfPropertyChange(nameof(PanToPointRequested));
        }
    }

    public MapConfiguration MapConfiguration
    {
        get => _mapConfiguration;
        set
        {
            if (Equals(_mapConfiguration, value))
            {
                return;
            }

            _mapConfiguration = value;
            NotifyOfPropertyChange(nameof(MapConfiguration));
        }
    }

    public MapItem ConnectedPin
    {
        get => _connectedPin;
        set
        {
            // MapItem.Equals applies here, so a new pin with the same original name within 0.01 of
            // the old one counts as unchanged: the old instance is kept and no notification is
            // raised.
            if (Equals(_connectedPin, value))
            {
                return;
            }

            _connectedPin = value;
            NotifyOfPropertyChange(nameof(ConnectedPin));
        }
    }

    public ILogger<MiniMapViewModel> Logger
    {
        get => _logger;
        set
        {
            if (Equals(_logger, value))
            {
                return;
            }

            _logger = value;
            NotifyOfPropertyChange(nameof(Logger));
        }
    }

    public Task OnAfterStartup()
    {
        MapConfiguration = _mapConfigurationProvider.GetMapConfiguration();

        // The handler is held through a weak reference, so the subscription alone does not keep
        // this view model alive.
        WeakEventManager<IPinsService, PinStateChangedEventArgs>.AddHandler(
            _pinsService,
            nameof(IPinsService.PinStateChanged),
            PinsServiceOnPinStateChanged);

        return Task.CompletedTask;
    }

    public void SetFocusOnMap()
    {
        // A connected pin takes priority, and the location fallback is used only on the first
        // call.
        if (ConnectedPin != null)
        {
            // Invoked directly on the calling thread, without animation and without the
            // dispatcher.
            PanToPointRequested?.Invoke(new PanToPointRequest(new Point(ConnectedPin.X, ConnectedPin.Y)));
        }
        else if (_firstVisit)
        {
            FocusOnISPProvidedLocation();
            // Cleared even if no pan delegate was set, so the fallback is never tried again.
            _firstVisit = false;
        }
    }

    private void FocusOnISPProvidedLocation()
    {
        // Converts the provider's Mercator coordinates into the map's cartesian space using the
        // configuration loaded in OnAfterStartup.
        var convertedLocationCoordinates =
            CoordinateConverter.ConvertMercatorToCartesian(_locationProvider.CurrentLocation.Coordinates, MapConfiguration);

        PanToPointRequested?.Invoke(new PanToPointRequest(
            new Point(convertedLocationCoordinates.X, convertedLocationCoordinates.Y)));
    }

    private void PinsServiceOnPinStateChanged(object? sender, PinStateChangedEventArgs e)
    {
        // Any event for a pin that is not Connected clears ConnectedPin, whichever pin it carries.
        // A connected pin without a stored location also yields null and so also clears it.
        ConnectedPin = e.Pin.State is MapItemStates.Connected ? CreatePinModel(e.Pin) : null;

        // Copying the coordinates into locals fixes the target now, so the dispatched action does
        // not read ConnectedPin after a later event has replaced it.
        double x = 0;
        double y = 0;
        if (ConnectedPin is not null)
        {
            x = ConnectedPin.X;
            y = ConnectedPin.Y;
        }
        else
        {
            return;
        }

        // Unlike SetFocusOnMap, this pan request is routed through the dispatcher.
        _dispatcher.Invoke(() =>
            {
                AnimatedPanToPointRequested?.Invoke(new AnimatedPanToPointRequest(new Point(x, y)));
            });
    }

    private PinModel CreatePinModel(Services.Map.Pin pin)
    {
        if (pin is not null)
        {
            // Fetches a fresh configuration instead of using the cached MapConfiguration property.
            var mapConfiguration = _mapConfigurationProvider.GetMapConfiguration();
            var pinLocation = _mapItemLocationRepository.GetPinLocation(pin, mapConfiguration);

            // A missing location returns null, so no pin is shown and no pan follows.
            if (pinLocation is not null)
            {
                var pointDouble = pinLocation!;
                return new PinModel(pointDouble.X, pointDouble.Y, pin.Country, pin.DisplayName, pin.OriginalName, pin.State);
            }
        }

        return null;
    }
}
