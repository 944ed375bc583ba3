/*
 * Models one server in the list. Its details are fixed at init, while IsOverloaded and
 * ConnectionState can change later. Each setter returns early on an equal value and otherwise
 * raises PropertyChanged. City listens for ConnectionState changes on its servers and re-announces
 * its own, and Country does the same for its cities, so a change here reaches the whole tree.
 * DisplayName and DisplayCountryName fall back to Name and CountryName while they are empty. Clone
 * copies every property into a new instance.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

[DataTemplate("Server")]
public class Server : PropertyChangedBase, IVpnTarget, IConnectionTarget
{
    private readonly string _displayCountryName = string.Empty;
    private readonly string _displayName = string.Empty;
    private readonly ServerDescription _description;
    private readonly bool _isVirtual;
    private bool _isOverloaded;
    private readonly string _name = string.Empty;
    private readonly int? _number;
    /// <summary>
    /// Starts as an empty array, so a server whose Types are never set has no groups and is dropped
    /// by City.CloneWithFilteredServers.
    /// </summary>
    private readonly ServerGroup[] _types = Array.Empty<ServerGroup>();
    private readonly string _cityName = string.Empty;
    private readonly string _countryName = string.Empty;
    private readonly string _countryCode = string.Empty;
    private readonly string? _subdivisionName;
    private readonly string? _subdivisionCode;
    /// <summary>
    /// Starts as Default, whose state is Unknown, so City.ConnectionState skips this server until a
    /// known state is set.
    /// </summary>
    private ConnectionState _connectionState = ConnectionState.Default;

    /// <summary>
    /// Gets the description of the server.
    /// </summary>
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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets a value indicating whether the server is virtual.
    /// </summary>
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            // DisplayName falls back to Name while its own value is empty, so a new Name can
            // change DisplayName too.
            NotifyOfPropertyChange(nameof(DisplayName));
            NotifyOfPropertyChange();
        }
    }

    public string DisplayName
    {
        // With Name "Alpha" and no display name, this returns "Alpha"; once DisplayName is set to
        // "Alpha 1", that value is returned instead.
        get => string.IsNullOrEmpty(_displayName) ? Name : _displayName;
        init
        {
            if (string.Equals(_displayName, value, StringComparison.Ordinal))
            {
                return;
            }

            _displayName = value;
            NotifyOfPropertyChange(nameof(DisplayName));
        }
    }

    public int? Number
    {
        get => _number;
        init
        {
            if (Equals(_number, value))
            {
                return;
            }

            _number = value;
            NotifyOfPropertyChange();
        }
    }

    public ServerGroup[] Types
    {
        get => _types;
        init
        {
            // Arrays compare by reference here, so a new array holding the same groups still
            // replaces the old one and raises a notification.
            if (Equals(_types, value))
            {
                return;
            }

            _types = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            // DisplayCountryName falls back to CountryName while its own value is empty, so it is
            // announced as well.
            NotifyOfPropertyChange(nameof(DisplayCountryName));
            NotifyOfPropertyChange();
        }
    }

    public string DisplayCountryName
    {
        get => string.IsNullOrEmpty(_displayCountryName) ? CountryName : _displayCountryName;
        init
        {
            if (string.Equals(_displayCountryName, value, StringComparison.Ordinal))
            {
                return;
            }

            _displayCountryName = value;
            NotifyOfPropertyChange(nameof(DisplayCountryName));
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
            NotifyOfPropertyChange();
        }
    }

    public string? SubdivisionName
    {
        get => _subdivisionName;
        init
        {
            if (string.Equals(_subdivisionName, value, StringComparison.Ordinal))
            {
                return;
            }

            _subdivisionName = value;
            NotifyOfPropertyChange();
        }
    }

    public string? SubdivisionCode
    {
        get => _subdivisionCode;
        init
        {
            if (string.Equals(_subdivisionCode, value, StringComparison.Ordinal))
            {
                return;
            }

            _subdivisionCode = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Whether this server is the one connected, connecting or paused on, and in which group;
    /// Default (Unknown) for every other server.
    /// </summary>
    public ConnectionState ConnectionState
    {
        get => _connectionState;
        set
        {
            // ConnectionState defines no == operator, so its two fields are compared one at a
            // time; an unchanged pair returns early, so City and Country get no redundant
            // notifications.
            if (_connectionState.VpnState == value.VpnState && _connectionState.Type == value.Type)
            {
                return;
            }

            _connectionState = value;
            NotifyOfPropertyChange();
        }
    }

    public override string ToString() => string.Empty;

    /// <summary>
    /// The clone stores the resolved DisplayName and DisplayCountryName, so a fallback value in the
    /// source becomes an explicit value in the copy. The Types array is shared with the source, not
    /// copied. ConnectionState is a struct and is copied by value.
    /// </summary>
    public Server Clone()
    {
        return new Server
        {
            Description = Description,
            IsVirtual = IsVirtual,
            IsOverloaded = IsOverloaded,
            Name = Name,
            DisplayName = DisplayName,
            Number = Number,
            Types = Types,
            CityName = CityName,
            CountryName = CountryName,
            DisplayCountryName = DisplayCountryName,
            CountryCode = CountryCode,
            SubdivisionName = SubdivisionName,
            SubdivisionCode = SubdivisionCode,
            ConnectionState = ConnectionState,
        };
    }
}
