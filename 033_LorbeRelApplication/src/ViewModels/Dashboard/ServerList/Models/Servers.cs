/*
 * Holds the bindable models behind the dashboard server list: single servers, countries made of
 * cities, specialty groups made of countries, meshnet devices, and an empty marker for the fastest
 * target. Each stored property raises PropertyChanged only when the new value differs. Most stored
 * properties are init-only, so their notifications fire during object initialization. Country and
 * SpecialtyGroup compute their connection state from their children. When a Cities or Countries
 * collection is assigned, the parent subscribes to the children's ConnectionState changes and
 * raises its own, so a change in a city's state shows on its country, and a change in a country's
 * state shows on its specialty group.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using Caliburn.Micro;
using System.Collections.Generic;
using Melranex.UI.Controls.Collections;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models
{
    public class Server : PropertyChangedBase, IVpnTarget, IConnectionTarget
    {
        private readonly ServerDescription _description;
        private ConnectionState _connectionState;
        private readonly bool _isVirtual;
        private bool _isOverloaded;
        private readonly string _name = string.Empty;
        /// <summary>
        /// Starts as an empty array, so Types is non-null unless an initializer assigns null.
        /// </summary>
        private readonly ServerGroup[] _types = Array.Empty<ServerGroup>();
        private readonly string _cityName = string.Empty;
        private readonly string _countryName = string.Empty;
        private readonly string _countryCode = string.Empty;

        public ServerDescription Description
        {
            get => _description;
            init
            {
                if (Equals(_description, value))
                {
                    return;
                }

                _description = value;
                NotifyOfPropertyChange(nameof(Description));
            }
        }

        public ConnectionState ConnectionState
        {
            get => _connectionState;
            // Together with IsOverloaded, this is one of the two properties that can change after
            // construction; the rest are init-only.
            set
            {
                // Uses the default comparer for ConnectionState, so assigning an equal state
                // raises no notification.
                if (EqualityComparer<ConnectionState>.Default.Equals(_connectionState, value))
                {
                    return;
                }

                _connectionState = value;
                NotifyOfPropertyChange(nameof(ConnectionState));
            }
        }

        public bool IsVirtual
        {
            get => _isVirtual;
            init
            {
                if (_isVirtual == value)
                {
                    return;
                }

                _isVirtual = value;
                NotifyOfPropertyChange(nameof(IsVirtual));
            }
        }

        public bool IsOverloaded
        {
            get => _isOverloaded;
            set
            {
                if (_isOverloaded == value)
                {
                    return;
                }

                _isOverloaded = value;
                NotifyOfPropertyChange(nameof(IsOverloaded));
            }
        }

        public string Name
        {
            get => _name;
            init
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        public ServerGroup[] Types
        {
            get => _types;
            init
            {
                // Arrays compare by reference here, so a new array with the same groups still
                // replaces the field and raises a notification.
                if (Equals(_types, value))
                {
                    return;
                }

                _types = value;
                NotifyOfPropertyChange(nameof(Types));
            }
        }

        public string CityName
        {
            get => _cityName;
            init
            {
                if (string.Equals(_cityName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cityName = value;
                NotifyOfPropertyChange(nameof(CityName));
            }
        }

        public string CountryName
        {
            get => _countryName;
            init
            {
                if (string.Equals(_countryName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryName = value;
                NotifyOfPropertyChange(nameof(CountryName));
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            init
            {
                if (string.Equals(_countryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }
    }

    /// <summary>
    /// A country entry whose connection state, types, first city name and virtual flag are all
    /// computed from Cities rather than stored.
    /// </summary>
    public class Country : PropertyChangedBase, IVpnTarget, IConnectionTarget
    {
        private readonly ObservableRangeCollection<City> _cities = new();
        private readonly int _countryId;
        private readonly string _name = string.Empty;
        private readonly string _countryCode = string.Empty;

        /// <summary>
        /// All over an empty list is true, so a country with no cities counts as virtual; a single
        /// non-virtual city makes it false.
        /// </summary>
        public bool IsVirtual => Cities.All(c => c.IsVirtual);

        public int CountryId
        {
            get => _countryId;
            init
            {
                if (_countryId == value)
                {
                    return;
                }

                _countryId = value;
                NotifyOfPropertyChange(nameof(CountryId));
            }
        }

        public ObservableRangeCollection<City> Cities
        {
            get => _cities;
            init
            {
                if (Equals(_cities, value))
                {
                    return;
                }

                _cities = value;
                // Every property computed from Cities is announced here, because each getter now
                // reads the new collection.
                NotifyOfPropertyChange(nameof(IsVirtual));
                NotifyOfPropertyChange(nameof(ConnectionState));
                NotifyOfPropertyChange(nameof(Types));
                NotifyOfPropertyChange(nameof(CityName));
                NotifyOfPropertyChange(nameof(NumberOfCitiesAvailable));
                NotifyOfPropertyChange(nameof(Cities));

                // Routes each city's ConnectionState change to OnConnectionStateChanged, which
                // re-raises this country's ConnectionState.
                _cities.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnConnectionStateChanged);
            }
        }

        /// <summary>
        /// Returns the state of the first connected city. For cities [disconnected, connected A,
        /// connected B] the result is A's state; if no city is connected, the result is
        /// ConnectionState.Default.
        /// </summary>
        public ConnectionState ConnectionState => Cities
            .Any(x => x.ConnectionState.VpnState == ServerVpnState.Connected)
            ? Cities.First(s => s.ConnectionState.VpnState == ServerVpnState.Connected).ConnectionState
            : ConnectionState.Default;

        /// <summary>
        /// Merges every city's groups and drops duplicates: a city with groups A and another with A
        /// and B give one A and one B.
        /// </summary>
        public ServerGroup[] Types => Cities
            .SelectMany(s => s.Types)
            .Distinct()
            .ToArray();

        public string Name
        {
            get => _name;
            init
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            init
            {
                if (string.Equals(_countryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        /// <summary>
        /// Empty when there are no cities, otherwise the first city's name.
        /// </summary>
        public string CityName => Cities.FirstOrDefault()?.Name ?? string.Empty;
        /// <summary>
        /// The city count is passed to the translation so the text can vary with the number.
        /// </summary>
        public string NumberOfCitiesAvailable => TranslationKeys.CityListCitiesAvailable.GetValue(Cities.Count);

        /// <summary>
        /// Which city changed doesn't matter; the getter recomputes from all cities.
        /// </summary>
        private void OnConnectionStateChanged(object? sender, PropertyChangedEventArgs args)
        {
            NotifyOfPropertyChange(nameof(ConnectionState));
        }
    }

    /// <summary>
    /// A specialty server category. Its name comes from Type and its connection state from
    /// Countries, and it also holds a flat Servers list and a reference to Parent.
    /// </summary>
    public class SpecialtyGroup : PropertyChangedBase, IVpnTarget, IConnectionTarget
    {
        private readonly PropertyChangedBase _parent;
        private readonly ObservableRangeCollection<Country> _countries = new();
        /// <summary>
        /// Unlike the countries list it has no default value, so Servers stays null unless set in
        /// the initializer.
        /// </summary>
        private readonly ObservableRangeCollection<Server> _servers;
        private readonly ServerGroup _type;
        private TranslationKeys _caption = TranslationKeys.VpnServicesList; // If no caption is given, use this one

        public PropertyChangedBase Parent
        {
            get => _parent;
            init
            {
                if (Equals(_parent, value))
                {
                    return;
                }

                _parent = value;
                NotifyOfPropertyChange(nameof(Parent));
            }
        }

        public ObservableRangeCollection<Country> Countries
        {
            get => _countries;
            init
            {
                if (Equals(_countries, value))
                {
                    return;
                }

                _countries = value;
                // ConnectionState is the only property computed from Countries, so it is the only
                // extra one announced.
                NotifyOfPropertyChange(nameof(ConnectionState));
                NotifyOfPropertyChange(nameof(Countries));

                // Re-raises this group's ConnectionState whenever any country raises
                // ConnectionState, which Country itself does when one of its cities changes.
                _countries.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnConnectionStateChanged);
            }
        }

        public ObservableRangeCollection<Server> Servers
        {
            get => _servers;
            init
            {
                if (Equals(_servers, value))
                {
                    return;
                }

                _servers = value;
                NotifyOfPropertyChange(nameof(Servers));
            }
        }

        public ServerGroup Type
        {
            get => _type;
            init
            {
                if (_type == value)
                {
                    return;
                }

                _type = value;
                // Name is computed from Type, so both are announced.
                NotifyOfPropertyChange(nameof(Name));
                NotifyOfPropertyChange(nameof(Type));
            }
        }

        /// <summary>
        /// Applies the same first-connected rule as Country one level up: the state of the first
        /// connected country, otherwise Default.
        /// </summary>
        public ConnectionState ConnectionState => Countries
            .Any(x => x.ConnectionState.VpnState == ServerVpnState.Connected)
            ? Countries.First(s => s.ConnectionState.VpnState == ServerVpnState.Connected).ConnectionState
            : ConnectionState.Default;

        public string Name => Type.GetTranslation();

        public TranslationKeys Caption
        {
            get => _caption;
            // Unlike the other stored properties here, Caption can still be changed after
            // construction.
            set
            {
                if (_caption == value)
                {
                    return;
                }

                _caption = value;
                NotifyOfPropertyChange(nameof(Caption));
            }
        }
        
        private void OnConnectionStateChanged(object? sender, PropertyChangedEventArgs args)
        {
            NotifyOfPropertyChange(nameof(ConnectionState));
        }
    }

    public class MeshnetDevice : PropertyChangedBase, IConnectionTarget
    {
        private MeshnetDeviceModel _originalDevice;

        public MeshnetDeviceModel OriginalDevice
        {
            get => _originalDevice;
            private set
            {
                // Uses MeshnetDeviceModel's == operator; an equal value raises no notification.
                if (_originalDevice == value)
                {
                    return;
                }

                _originalDevice = value;
                NotifyOfPropertyChange(nameof(OriginalDevice));
            }
        }

        /// <summary>
        /// The only way to set OriginalDevice, because its setter is private; this assignment goes
        /// through the setter and raises a notification.
        /// </summary>
        public MeshnetDevice(MeshnetDeviceModel meshnetDevice)
        {
            OriginalDevice = meshnetDevice;
        }
    }

    /// <summary>
    /// Has no members; it acts as a connection target only through its type.
    /// </summary>
    public class Fastest : IConnectionTarget
    {
    }
}
