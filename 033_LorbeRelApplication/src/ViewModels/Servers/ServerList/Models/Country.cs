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
/// Sorted by Order through CompareTo; IsVirtual is true when Cities is empty.
/// </summary>
[DataTemplate("Country")]
public class Country : PropertyChangedBase, IVpnTarget, IConnectionTarget, IComparable
{
    private readonly string _displayName = string.Empty;
    private readonly ObservableRangeCollection<City> _cities = new();

    public Country()
    {
        _cities.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnCityConnectionStateChanged);
    }

    /// <summary>
    /// Gets the country identifier.
    /// </summary>
    public int CountryId { get; init; }

    /// <summary>
    /// Gets the name of the country.
    /// </summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Gets the country code.
    /// </summary>
    public string CountryCode { get; init; } = string.Empty;

    /// <summary>
    /// Gets a value indicating whether the country is virtual.
    /// </summary>
    public bool IsVirtual => Cities.All(c => c.IsVirtual);

    /// <summary>
    /// Gets or sets the order of the country.
    /// </summary>
    public int Order { get; set; }

    public ObservableRangeCollection<City> Cities
    {
        get => _cities;
        init
        {
            _cities = value;
            _cities.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnCityConnectionStateChanged);
        }
    }

    /// <summary>
    /// The state of the first city whose VPN state is not Unknown; Default when there is none.
    /// A city's state change is announced as this country's.
    /// </summary>
    public ConnectionState ConnectionState =>
        Cities.Select(x => x.ConnectionState).FirstOrDefault(x => x.VpnState != ServerVpnState.Unknown, ConnectionState.Default);

    public ServerGroup[] Types => Cities.SelectMany(s => s.Types).Distinct().ToArray();

    public string DisplayName
    {
        get => string.IsNullOrEmpty(_displayName) ? Name : _displayName;
        init => _displayName = value;
    }

    /// <summary>
    /// Name of the first city, or empty when there are none.
    /// </summary>
    public string CityName => Cities.FirstOrDefault()?.Name ?? string.Empty;

    public int CompareTo(object? obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return 0;
        }

        // Equal Order values compare as 0; anything that is not a Country sorts before this one.
        return obj is Country country ? Order.CompareTo(country.Order) : -1;
    }

    /// <summary>
    /// Returns a clone (deep copy) of the country with the filtered servers.
    /// </summary>
    public Country CloneWithFilteredCities(ServerGroup group)
    {
        // Cities lacking the group are dropped before cloning, so the copy never holds an empty
        // city for that group.
        return new Country
        {
            Cities = new ObservableRangeCollection<City>(
                from city in Cities
                where city.Types.Contains(@group)
                select city.CloneWithFilteredServers(@group)),
            CountryId = CountryId,
            CountryCode = CountryCode,
            Name = Name,
            DisplayName = DisplayName,
            Order = Order,
        };
    }

    /// <summary>
    /// Returns a clone of the country without its cities.
    /// </summary>
    public Country Clone()
    {
        // The copy gets a fresh empty Cities collection from the field initializer.
        return new Country
        {
            CountryId = CountryId,
            CountryCode = CountryCode,
            Name = Name,
            DisplayName = DisplayName,
            Order = Order
        };
    }

    private void OnCityConnectionStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        NotifyOfPropertyChange(nameof(ConnectionState));
    }
}
