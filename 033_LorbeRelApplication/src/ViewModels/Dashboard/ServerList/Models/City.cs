/*
 * Represents one city in the dashboard server list as a bindable target that is built once through
 * init-only properties. IsVirtual, Types and ConnectionState are not stored; they are worked out
 * from the Servers collection each time they are read. When Servers is assigned, the city raises
 * change notices for those derived values. It also hooks the collection so that a ConnectionState
 * change reported by its servers re-raises the city's own ConnectionState notice.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Core.Models.Servers;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;

public class City : PropertyChangedBase, IVpnTarget
{
    private readonly ObservableRangeCollection<Server> _servers = new();
    private readonly string _name = string.Empty;
    private readonly string _countryName = string.Empty;
    private readonly string _countryCode = string.Empty;
    private readonly int _cityId;
    private readonly int _countryId;

    public int CityId
    {
        get => _cityId;
        init
        {
            if (_cityId == value)
            {
                return;
            }

            _cityId = value;
            NotifyOfPropertyChange();
        }
    }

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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Enumerable.All returns true for an empty sequence, so a city with no servers counts as
    /// virtual.
    /// </summary>
    public bool IsVirtual => Servers.All(c => c.IsVirtual);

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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Flattens every server's groups, treating a null Types as empty, and drops repeats. For
    /// example, servers with [A, B] and [B] give [A, B]. A new array is built on each read.
    /// </summary>
    public ServerGroup[] Types =>
        Servers.SelectMany(s => s.Types ?? Array.Empty<ServerGroup>()).Distinct().ToArray();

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
            NotifyOfPropertyChange(nameof(IsVirtual));
            NotifyOfPropertyChange(nameof(Types));
            NotifyOfPropertyChange(nameof(ConnectionState));
            NotifyOfPropertyChange(nameof(Servers));
            // Routes ConnectionState change events from the collection to
            // OnConnectionStateChanged, which keeps bindings to the city's ConnectionState
            // current. Only the collection given here is hooked.
            _servers.SubscribeToPropertyChangedEvents(nameof(ConnectionState), OnConnectionStateChanged);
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
            NotifyOfPropertyChange();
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

    /// <summary>
    /// Returns the state of the first server, in collection order, whose VpnState is Connected,
    /// otherwise Default. For example, servers [Disconnected, Connected/X] give Connected/X.
    /// </summary>
    public ConnectionState ConnectionState
    {
        get
        {
            if (!Servers.Any(x => x.ConnectionState.VpnState == ServerVpnState.Connected))
            {
                return Models.ConnectionState.Default;
            }

            return Servers.First(s => s.ConnectionState.VpnState == ServerVpnState.Connected).ConnectionState;
        }
    }

    private void OnConnectionStateChanged(object sender, PropertyChangedEventArgs args)
    {
        NotifyOfPropertyChange(nameof(ConnectionState));
    }
}
