/*
 * Shows the connected state for a standard server, adding the server name, the country code, the
 * city and country names, and a dedicated-IP flag to the shared connected-panel behaviour. A
 * caller builds the state by chaining the With methods, each of which returns the same instance.
 * The base Query is set through WithServerQuery so that auto-connect can reuse it. Every setter
 * compares the new value with the stored one first and raises a change only when they differ,
 * using ordinal comparison for strings.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

/// <summary>
/// Connected state.
/// </summary>
public class ConnectedToStandardViewModel : BaseConnectedViewModel
{
    public ConnectedToStandardViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo,
        ICommandFactory commandFactory,
        ILogger<BaseConnectedViewModel> logger)
        : base(
            vpnConnectionPauseService,
            featureConfig,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            ipAndIspInfo,
            commandFactory,
            logger)
    {
    }

    /// <summary>
    /// The string fields start empty rather than null, so bindings show blank text until the With
    /// methods run.
    /// </summary>
    private string _serverName = string.Empty;
    private string _countryCode = string.Empty;
    private bool _isDedicatedIpConnection;
    private string _cityName = string.Empty;
    private string _countryName = string.Empty;

    /// <summary>
    /// Gets the name of the server.
    /// </summary>
    public string ServerName
    {
        get => _serverName;
        private set
        {
            // Comparison is ordinal, so "Paris" and "paris" count as different and both raise a
            // notification.
            if (string.Equals(_serverName, value, StringComparison.Ordinal))
            {
                return;
            }

            _serverName = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    }

    /// <summary>
    /// Gets the two-letter country code.
    /// </summary>
    public string CountryCode
    {
        get => _countryCode;
        private set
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
    /// Gets or sets the value determining if the connection is dedicated IP.
    /// </summary>
    public bool IsDedicatedIpConnection
    {
        get => _isDedicatedIpConnection;
        // Unlike the other setters, this one is public, so the flag can also be changed directly
        // after setup, not only through WithDedicated.
        set
        {
            if (_isDedicatedIpConnection == value)
            {
                return;
            }

            _isDedicatedIpConnection = value;
            NotifyOfPropertyChange(nameof(IsDedicatedIpConnection));
        }
    }

    /// <summary>
    /// Gets the city name of the country with a specific server, not of the user.
    /// </summary>
    public string CityName
    {
        get => _cityName;
        private set
        {
            if (string.Equals(_cityName, value, StringComparison.Ordinal))
            {
                return;
            }

            _cityName = value;
            NotifyOfPropertyChange(nameof(CityName));
        }
    }

    /// <summary>
    /// Gets the country name of the the country with a specific server, not of the user.
    /// </summary>
    public string CountryName
    {
        get => _countryName;
        private set
        {
            if (string.Equals(_countryName, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryName = value;
            NotifyOfPropertyChange(nameof(CountryName));
        }
    }

    /// <summary>
    /// Returning this lets calls chain, for example
    /// WithServer(name).WithCountry(code).WithDedicated(false). Calling a base With method returns
    /// BaseConnectedViewModel, which ends the chain for these methods.
    /// </summary>
    public ConnectedToStandardViewModel WithServer(string serverName)
    {
        ServerName = serverName;
        return this;
    }

    public ConnectedToStandardViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;
        return this;
    }

    public ConnectedToStandardViewModel WithDedicated(bool isDedicatedIpConnection)
    {
        IsDedicatedIpConnection = isDedicatedIpConnection;
        return this;
    }

    /// <summary>
    /// The query is stored in the base Query property, which SetAutoConnect publishes with the
    /// auto-connect request.
    /// </summary>
    public ConnectedToStandardViewModel WithServerQuery(VpnServerQuery query)
    {
        Query = query;
        return this;
    }

    /// <summary>
    /// Nothing here derives the city or country name from CountryCode, so callers must set all
    /// three separately through their own With methods.
    /// </summary>
    public ConnectedToStandardViewModel WithCityName(string cityName)
    {
        CityName = cityName;
        return this;
    }

    public ConnectedToStandardViewModel WithCountryName(string countryName)
    {
        CountryName = countryName;
        return this;
    }
}
