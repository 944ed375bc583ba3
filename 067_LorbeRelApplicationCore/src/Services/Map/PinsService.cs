/*
 * Builds the map's pins from country server groups and the cached server list, and keeps their
 * states in step with the VPN connection. A country gets one pin per city when its servers carry
 * more than one city name, and one country pin otherwise. Each pin sits at the mean of its
 * servers' coordinates. A servers update rebuilds the pins and raises PinsStatesChanged with the
 * full list, while a status change updates at most one pin and raises PinStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Map;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Map
{
    public class PinsService : IPinsService
            , IEventHandler<UpdateServersMessage>
            , IEventHandler<VpnConnectionStatusChanged>
    {
        private readonly JoinedServerGroups _compositeServerGroups;
        private readonly ICountriesServerGroups _countries;
        private readonly IVpnConnection _vpnConnection;
        private readonly ICachedServers _cachedServers;
        /// <summary>
        /// Holds the list from the latest CreatePinsFromCountries call. It starts empty, so status
        /// changes that arrive before the first build find no pin.
        /// </summary>
        private IList<Pin> _pins;

        public event EventHandler<IList<Pin>>? PinsStatesChanged;
        public event EventHandler<PinStateChangedEventArgs>? PinStateChanged;

        public PinsService(JoinedServerGroups compositeServerGroups, ICountriesServerGroups countries, IVpnConnection vpnConnection, ICachedServers cachedServers)
        {
            _compositeServerGroups = compositeServerGroups;
            _countries = countries;
            _vpnConnection = vpnConnection;
            _cachedServers = cachedServers;
            _pins = new List<Pin>();
        }

        public async Task Handle(VpnConnectionStatusChanged notification, CancellationToken token)
        {
            // Matches by pin name, which is the country name for country pins and the city name
            // for city pins, so either kind is found from one server description. The first match
            // wins.
            var foundPin = _pins.FirstOrDefault(p => notification.ServerDescription.MetaData.CountryName == p.Name || notification.ServerDescription.MetaData.CityName == p.Name);

            if (foundPin != null)
            {
                foundPin.SetState(notification.State);
                PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(foundPin));
                await Task.CompletedTask;
                return;
            }

            // When no pin matched and the server is an exit node, the first pin still Connecting
            // or Connected is set to Disconnected and reported.
            if (notification?.ServerDescription.ServerConnectRelatedInfo.IsExitNode == true)
            {
                var connectingPin = _pins.FirstOrDefault(p => p.State == MapItemStates.Connecting || p.State == MapItemStates.Connected);
                if (connectingPin != null)
                {
                    connectingPin.SetState(VpnState.Disconnected);
                    PinStateChanged?.Invoke(this, new PinStateChangedEventArgs(connectingPin));
                }
            }

            await Task.CompletedTask;
        }

        public async Task Handle(UpdateServersMessage notification, CancellationToken cancellationToken)
        {
            // Rebuilds from newly created country groups rather than the injected _countries; the
            // rebuild also replaces _pins.
            var newServerGroups = _compositeServerGroups.CreateCountries();
            var pins = await CreatePinsFromCountries(newServerGroups);
            PinsStatesChanged?.Invoke(this, pins);
        }

        public Task<IList<Pin>> GetPins()
        {
            return CreatePinsFromCountries(_countries);
        }

        /// <summary>
        /// Changes each pin in place and returns the same list. A country pin with an active
        /// connection in its country, or any pin whose name is the active city, takes the
        /// connection's current state. Otherwise the pin is Disabled when IsNotActiveInCountry
        /// holds for its country, and None if not.
        /// </summary>
        public IList<Pin> UpdatePinsStates(IList<Pin> pins)
        {
            foreach (var pin in pins)
            {
                if ((!pin.IsCity && _vpnConnection.IsActiveInCountry(pin.Country)) || _vpnConnection.IsActiveInCity(pin.Name))
                {
                    pin.SetState(_vpnConnection.Status.State);
                }
                else if (_vpnConnection.IsNotActiveInCountry(pin.Country))
                {
                    pin.State = MapItemStates.Disabled;
                }
                else
                {
                    pin.State = MapItemStates.None;
                }
            }

            return pins;
        }

        private async Task<IList<Pin>> CreatePinsFromCountries(ICountriesServerGroups countriesServerGroups)
        {
            var pins = new List<Pin>();
            // The servers are read into an array once, so the filter for each country does not
            // query the cache again.
            var servers = (await _cachedServers.Servers()).ToArray();

            foreach (var country in await countriesServerGroups.Groups())
            {
                var countryServers = servers.Where(x => x.MetaData.CountryCode.ContainsIgnoringCase(country.CountryCode)).ToArray();

                var citySeparatedServers = countryServers
                    .GroupBy(server => server.MetaData.CityName)
                    .ToArray();

                // Example: servers in two different cities give two city pins, each at its own
                // city's center. Servers that all share one city name give a single country pin. A
                // country with no matching servers has zero groups and also takes the else branch.
                if (citySeparatedServers.Length > 1) // country contains cities
                {
                    foreach (var group in citySeparatedServers)
                    {
                        var cityCenter = ApproximateCenterLocation(group.ToArray());
                        pins.Add(new Pin(country, group.Key, true, cityCenter));
                    }
                }
                else // country does not contain cities
                {
                    var countryCenter = ApproximateCenterLocation(countryServers);
                    pins.Add(new Pin(country, country.Name, false, countryCenter));
                }
            }

            pins = UpdatePinsStates(pins).ToList();
            _pins = pins;
            return _pins;
        }

        /// <summary>
        /// Plain arithmetic mean of latitudes and longitudes: servers at longitudes 10 and 20 give
        /// 15. With an empty collection both sums are divided by zero, and the result is NaN.
        /// </summary>
        private static Coordinates ApproximateCenterLocation(IReadOnlyCollection<ServerDescription> servers)
        {
            var averageLon = 0d;
            var averageLan = 0d;

            foreach (var city in servers)
            {
                averageLon += city.MetaData.Coordinates.Longitude;
                averageLan += city.MetaData.Coordinates.Latitude;
            }

            averageLon /= servers.Count;
            averageLan /= servers.Count;

            return new Coordinates(averageLan, averageLon);
        }
    }
}
