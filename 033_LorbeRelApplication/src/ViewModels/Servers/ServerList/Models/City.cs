using System;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

/// <summary>
/// Template key "City" lets the view pick the data template for this model. IsVirtual is true for a
/// city with no servers, since All returns true on an empty sequence.
/// </summary>
[DataTemplate("City")]
public class City : PropertyChangedBase, IVpnTarget, IConnectionTarget
{
    private readonly string _displayName = string.Empty;
    private readonly ObservableRangeCollection<Server> _servers = new();

    public City()
    {
        _servers.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnServerConnectionStateChanged);
    }

    /// <summary>
    /// Gets the city identifier.
    /// </summary>
    public int CityId { get; init; }

    /// <summary>
    /// Gets a value indicating whether the city is virtual.
    /// </summary>
    public bool IsVirtual => Servers.All(c => c.IsVirtual);

    /// <summary>
    /// Gets the name of the city.
    /// </summary>
    public string Name { get; init; } = string.Empty;

    public string DisplayName
    {
        // An empty or null display name falls back to Name, so an unset DisplayName still shows
        // text.
        get => string.IsNullOrEmpty(_displayName) ? Name : _displayName;
        init => _displayName = value;
    }

    public int CountryId { get; init; }

    public string CountryName { get; init; } = string.Empty;

    public string CountryCode { get; init; } = string.Empty;

    /// <summary>
    /// Servers whose Types is null add nothing; a group found on several servers appears once.
    /// </summary>
    public ServerGroup[] Types => Servers.SelectMany(s => s.Types ?? Array.Empty<ServerGroup>()).Distinct().ToArray();

    public ObservableRangeCollection<Server> Servers
    {
        get => _servers;
        init
        {
            _servers = value;
            _servers.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnServerConnectionStateChanged);
        }
    }

    /// <summary>
    /// The state of the first server whose VPN state is not Unknown; Default when there is none.
    /// A server's state change is announced as this city's.
    /// </summary>
    public ConnectionState ConnectionState =>
        Servers.Select(x => x.ConnectionState).FirstOrDefault(x => x.VpnState != ServerVpnState.Unknown, ConnectionState.Default);

    public string? CityCode { get; init; }

    public string? SubdivisionName { get; init; }

    public string? SubdivisionCode { get; init; }

    /// <summary>
    /// Returns a clone (deep copy) of the city with the filtered servers.
    /// </summary>
    public City CloneWithFilteredServers(ServerGroup group)
    {
        // DisplayName is copied through the getter, so a city without its own display name gets
        // Name stored as its display name in the clone.
        return new City
        {
            CityId = CityId,
            CountryId = CountryId,
            Name = Name,
            DisplayName = DisplayName,
            CountryName = CountryName,
            CountryCode = CountryCode,
            CityCode = CityCode,
            SubdivisionName = SubdivisionName,
            SubdivisionCode = SubdivisionCode,
            Servers = new ObservableRangeCollection<Server>(from server in Servers
                where server.Types?.Contains(@group) == true
                select server.Clone())
        };
    }

    /// <summary>
    /// Returns a clone (deep copy) of the city with the servers.
    /// </summary>
    public City CloneWithServers()
    {
        return new City
        {
            CityId = CityId,
            CountryId = CountryId,
            Name = Name,
            DisplayName = DisplayName,
            CountryName = CountryName,
            CountryCode = CountryCode,
            CityCode = CityCode,
            SubdivisionName = SubdivisionName,
            SubdivisionCode = SubdivisionCode,
            Servers = new ObservableRangeCollection<Server>(Servers.Select(server => server.Clone()))
        };
    }

    private void OnServerConnectionStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        NotifyOfPropertyChange(nameof(ConnectionState));
    }
}
