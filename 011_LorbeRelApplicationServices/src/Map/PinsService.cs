/*
 * Builds map pins from server groups and cached servers and keeps their states in step with VPN
 * connection changes. GetPins and UpdateServers notifications each rebuild the shared _pins array,
 * from different group sources. A rebuild splits multi-city countries into city pins, places each
 * pin at the average server position and sets initial states. Connection events then update pins
 * in place, raising PinStateChanged per pin.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Map;

public class PinsService : IPinsService,
    IUiEventHandler<UpdateServers>,
    IEventHandler<VpnConnectionStateChanged>
{
    public event EventHandler<Pin[]>? PinsStatesChanged;
    public event EventHandler<PinStateChangedEventArgs>? PinStateChanged;

    private readonly ICompositeServerGroups _compositeServerGroups;
    private readonly ICountriesServerGroups _countries;
    private readonly ICachedServers _cachedServers;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;

    /// <summary>
    /// Starts empty so connection events before the first build change nothing; each rebuild
    /// replaces the whole array.
    /// </summary>
    private Pin[] _pins = Array.Empty<Pin>();

    public PinsService(ICompositeServerGroups compositeServerGroups,
                       ICountriesServerGroups countries,
                       ICachedServers cachedServers,
                       IVpnConnectionStateService vpnConnectionStateService)
    {
        _compositeServerGroups = compositeServerGroups;
        _countries = countries;
        _cachedServers = cachedServers;
        _vpnConnectionStateService = vpnConnectionStateService;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
    {
        var currentlyActivePins = _pins.Where(p => p.State is MapItemStates.Connecting or MapItemStates.Connected);

        currentlyActivePins.Where(p => !IsThePinActive(p)).ForEach(p =>
        {
            p.SetState(VpnState.Exited);
            PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(p));
        });

        // Only the first matching pin is updated; with no active server the match is false for
        // every pin, so nothing is updated.
        var pinToUpdate = _pins.FirstOrDefault(IsThePinActive);

        if (pinToUpdate != null)
        {
            pinToUpdate.SetState(notification.State.State);
            PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(pinToUpdate));
        }

        return Task.CompletedTask;

        // A pin matches when its original name equals either the active server's country name or
        // its city name.
        bool IsThePinActive(Pin p) => notification.State.ActiveServer?.MetaData.CountryName == p.OriginalName ||
                                      notification.State.ActiveServer?.MetaData.CityName == p.OriginalName;
    }

    public async Task Handle(UpdateServers notification, CancellationToken cancellationToken)
    {
        // Uses the composite groups' country list, not the injected source that GetPins uses.
        var countries = _compositeServerGroups.CreateCountries();
        var pins = await CreatePinsFromCountries(countries);
        _pins = pins;
        PinsStatesChanged?.Invoke(this, pins);
    }

    public async Task<Pin[]> GetPins()
    {
        // Rebuilds on every call and replaces the pins that events update, so pin objects from an
        // earlier call stop receiving state changes.
        _pins = await CreatePinsFromCountries(_countries);

        return _pins;
    }

    private void UpdatePinsStates(List<Pin> pins)
    {
        foreach (var pin in pins)
        {
            // A country pin whose country holds the connection takes the VPN state; other pins do
            // so only when their name is the active city, else become Disconnected without
            // touching PinVpnState.
            if (pin.IsCity || !_vpnConnectionStateService.IsActiveInCountry(pin.Country))
            {
                if (!_vpnConnectionStateService.IsActiveInCity(pin.OriginalName))
                {
                    pin.State = MapItemStates.Disconnected;

                    continue;
                }
            }

            pin.SetState(_vpnConnectionStateService.VpnState);
        }
    }

    private static Dictionary<int, ServerDescription[]> ServersByCountryId(ServerDescription[] servers)
    {
        var result = new Dictionary<int, List<ServerDescription>>();

        foreach (var server in servers)
        {
            var serverCountryId = server.MetaData.CountryId;
            if (!result.TryGetValue(serverCountryId, out var value))
            {
                value = new List<ServerDescription>();
                result[serverCountryId] = value;
            }

            value.Add(server);
        }

        return result.ToDictionary(kv => kv.Key, kv => kv.Value.ToArray());
    }

    private async Task<Pin[]> CreatePinsFromCountries(ICountriesServerGroups countriesServerGroups)
    {
        var countryServerGroups = (await countriesServerGroups.Groups());
        if (countryServerGroups.Length == 0)
        {
            return Array.Empty<Pin>();
        }

        var servers = await _cachedServers.Servers();
        if (servers.Length == 0)
        {
            return Array.Empty<Pin>();
        }

        var serversByCountryId = ServersByCountryId(servers);

        var pins = new List<Pin>(countryServerGroups.Length * 2);

        foreach (var country in countryServerGroups)
        {
            // A country with no cached servers gets an empty array, which falls into the
            // single-pin branch with a (0, 0) coordinate.
            if (!serversByCountryId.TryGetValue(country.CountryId, out var serversOfTheGroup))
            {
                serversOfTheGroup = Array.Empty<ServerDescription>();
            }

            var cityServerGroups = serversOfTheGroup
                .GroupBy(server => server.MetaData.CityName)
                .ToArray();

            // Example: servers in three cities yield three city pins, each at the mean of its own
            // servers; a single city yields one country pin named after the country.
            if (cityServerGroups.Length > 1)
            {
                foreach (var cityServerGroup in cityServerGroups)
                {
                    var cityName = cityServerGroup.Key;

                    var coordinate = ApproximateCenterLocation(cityServerGroup.ToArray());
                    pins.Add(new Pin(country, cityName, isCity: true, coordinate));
                }
            }
            else
            {
                var coordinate = serversOfTheGroup.Length == 0
                    ? new Coordinates(0d, 0d)
                    : ApproximateCenterLocation(serversOfTheGroup);

                pins.Add(new Pin(country, country.Name, isCity: false, coordinate));
            }
        }

        UpdatePinsStates(pins);
        return pins.ToArray();
    }

    private static Coordinates ApproximateCenterLocation(IReadOnlyCollection<ServerDescription> servers)
    {
        // Plain arithmetic mean: servers at (10, 20) and (20, 40) give (15, 30). Callers only pass
        // non-empty collections, where Average would otherwise throw.
        var latitude = servers.Average(server => server.MetaData.Coordinates.Latitude);
        var longitude = servers.Average(server => server.MetaData.Coordinates.Longitude);
        return new Coordinates(latitude, longitude);
    }
}

public class PinStateChangedEventArgs : EventArgs
{
    public Pin Pin { get; }

    public PinStateChangedEventArgs(Pin pin)
    {
        Pin = pin;
    }
}

public interface IPinsService
{
    event EventHandler<Pin[]> PinsStatesChanged;

    event EventHandler<PinStateChangedEventArgs> PinStateChanged;

    Task<Pin[]> GetPins();
}
