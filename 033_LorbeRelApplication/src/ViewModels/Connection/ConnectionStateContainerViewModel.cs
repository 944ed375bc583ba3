/*
 * Shows one connection-status screen at a time, chosen from the connection state service's current
 * state and the parameters of the active VPN connection. Startup, activation and every
 * ConnectionStateChanged event all go through ChangeStateScreen. It maps the broad state to a
 * family of screens, then uses DetermineConnectionType to pick the standard, specialty or Meshnet
 * variant, and fills that screen with server, country, protocol and query details before
 * activating it. After a state change, the newly active screen is asked to reload IP and ISP
 * details if it supports that. AutoConnectChanged events only pass network flags to the two
 * auto-connected screens. When no variant fits, the current ActiveItem is passed back in, so the
 * display stays as it was.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Connection.State;
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Application.ViewModels.Connection.States.Connected;
using LorbeRel.Application.ViewModels.Connection.States.Connecting;
using LorbeRel.Application.ViewModels.Connection.States.Disconnected;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using UiConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType;
using DisconnectedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel;
using DisconnectedWithTrustedNetworkViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedWithTrustedNetworkViewModel;
using PausedFromSpecialtyViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.PausedFromSpecialtyViewModel;

namespace LorbeRel.Application.ViewModels.Connection;

/// <summary>
/// As a Conductor&lt;Screen&gt;.Collection.OneActive, only one state screen is active at a time.
/// Activating a new one deactivates the previous one but keeps it in Items, so the injected screen
/// instances are reused across state changes.
/// </summary>
public class ConnectionStateContainerViewModel : Conductor<Screen>.Collection.OneActive,
    IAfterStartup,
    ISubscribedEventHandler<ConnectionStateChanged>,
    ISubscribedEventHandler<AutoConnectChanged>
{
    private readonly DisconnectedViewModel _disconnected;
    private readonly FindingServerViewModel _findingServerViewModel;
    private readonly FindingServerOnAutoConnectViewModel _findingServerOnAutoConnectViewModel;
    private readonly ConnectingToStandardViewModel _connectingToStandardViewModel;
    private readonly ConnectingToSpecialtyViewModel _connectingToSpecialtyViewModel;
    private readonly ConnectingToMeshnetViewModel _connectingToMeshnetViewModel;
    private readonly ConnectedToStandardViewModel _connectedToStandardViewModel;
    private readonly ConnectedToSpecialtyViewModel _connectedToSpecialtyViewModel;
    private readonly ConnectedToMeshnetViewModel _connectedToMeshnetViewModel;
    private readonly PausedFromStandardViewModel _pausedFromStandardViewModel;
    private readonly PausedFromSpecialtyViewModel _pausedFromSpecialtyViewModel;
    private readonly AutoConnectingToSpecialtyViewModel _autoConnectingToSpecialtyViewModel;
    private readonly AutoConnectingToStandardViewModel _autoConnectingToStandardViewModel;
    private readonly AutoConnectedToSpecialtyViewModel _autoConnectedToSpecialtyViewModel;
    private readonly AutoConnectedToStandardViewModel _autoConnectedToStandardViewModel;
    private readonly DisconnectedWithTrustedNetworkViewModel _disconnectedWithTrustedNetworkViewModel;
    private readonly IConnectionStateService _connectionStateService;
    private readonly ILogger<ConnectionStateContainerViewModel> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public ConnectionStateContainerViewModel(
        DisconnectedViewModel disconnected,
        FindingServerViewModel findingServerViewModel,
        FindingServerOnAutoConnectViewModel findingServerOnAutoConnectViewModel,
        ConnectingToStandardViewModel connectingToStandardViewModel,
        ConnectingToSpecialtyViewModel connectingToSpecialtyViewModel,
        ConnectingToMeshnetViewModel connectingToMeshnetViewModel,
        ConnectedToStandardViewModel connectedToStandardViewModel,
        ConnectedToSpecialtyViewModel connectedToSpecialtyViewModel,
        PausedFromStandardViewModel pausedFromStandardViewModel,
        PausedFromSpecialtyViewModel pausedFromSpecialtyViewModel,
        ConnectedToMeshnetViewModel connectedToMeshnetViewModel,
        AutoConnectingToSpecialtyViewModel autoConnectingToSpecialtyViewModel,
        AutoConnectingToStandardViewModel autoConnectingToStandardViewModel,
        AutoConnectedToSpecialtyViewModel autoConnectedToSpecialtyViewModel,
        AutoConnectedToStandardViewModel autoConnectedToStandardViewModel,
        DisconnectedWithTrustedNetworkViewModel disconnectedWithTrustedNetworkViewModel,
        IConnectionStateService connectionStateService,
        ILogger<ConnectionStateContainerViewModel> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _disconnected = disconnected;
        _findingServerViewModel = findingServerViewModel;
        _findingServerOnAutoConnectViewModel = findingServerOnAutoConnectViewModel;
        _connectingToStandardViewModel = connectingToStandardViewModel;
        _connectingToSpecialtyViewModel = connectingToSpecialtyViewModel;
        _connectingToMeshnetViewModel = connectingToMeshnetViewModel;
        _connectedToStandardViewModel = connectedToStandardViewModel;
        _connectedToSpecialtyViewModel = connectedToSpecialtyViewModel;
        _connectedToMeshnetViewModel = connectedToMeshnetViewModel;
        _pausedFromStandardViewModel = pausedFromStandardViewModel;
        _pausedFromSpecialtyViewModel = pausedFromSpecialtyViewModel;
        _autoConnectingToSpecialtyViewModel = autoConnectingToSpecialtyViewModel;
        _autoConnectingToStandardViewModel = autoConnectingToStandardViewModel;
        _autoConnectedToSpecialtyViewModel = autoConnectedToSpecialtyViewModel;
        _autoConnectedToStandardViewModel = autoConnectedToStandardViewModel;
        _disconnectedWithTrustedNetworkViewModel = disconnectedWithTrustedNetworkViewModel;
        _connectionStateService = connectionStateService;
        _logger = logger;
        _featureConfig = featureConfig;

        this.EnableActiveItemSynchronization();
        // Through Caliburn.Micro's ConductWith, the trusted-network screen's activation,
        // deactivation and closing follow this conductor's own lifecycle. No other state screen is
        // tied to it this way.
        _disconnectedWithTrustedNetworkViewModel.ConductWith(this);
    }

    /// <summary>
    /// Both auto-connected screens get the new flags whichever one is showing, so a screen
    /// activated later already holds the latest network and Wi-Fi state.
    /// </summary>
    public Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
    {
        _autoConnectedToSpecialtyViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);
        _autoConnectedToStandardViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both tasks are started without being awaited and handed to SafeIgnore with the logger, so
    /// startup does not wait for the screen switch or the IP lookup.
    /// </summary>
    public Task OnAfterStartup()
    {
        ChangeStateScreen(_connectionStateService.State.State).SafeIgnore(_logger);
        LoadIpInfo().SafeIgnore(_logger);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The base activation runs first, and the screen is then re-synced, so a container that was
    /// inactive while the state changed shows the current state again.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await ChangeStateScreen(_connectionStateService.State.State);
    }

    /// <summary>
    /// The VPN connection is read once before the switch, and every Determine helper works from
    /// that same snapshot. States with no case here leave the active screen unchanged.
    /// </summary>
    private Task ChangeStateScreen(ConnectionState state)
    {
        _logger.LogInformation("Changing UI state to: {connectionState}", state);
        var vpnConnection = _connectionStateService.State.VpnConnection;
        switch (state)
        {
            case ConnectionState.Disconnected:
                return ActivateItemAsync(_disconnected);
            case ConnectionState.Paused:
                var pausedViewModel = DeterminePausedViewModel(vpnConnection);
                return ActivateItemAsync(pausedViewModel);
            case ConnectionState.FindingServer:
                return ActivateItemAsync(_findingServerViewModel);
            case ConnectionState.FindingServerOnAutoConnect:
                return ActivateItemAsync(_findingServerOnAutoConnectViewModel);
            case ConnectionState.AutoConnecting:
                var autoConnectingViewModel = DetermineAutoConnectingViewModel(vpnConnection);
                return ActivateItemAsync(autoConnectingViewModel);
            case ConnectionState.Connecting:
                var connectingViewModel = DetermineConnectingViewModel(vpnConnection);
                return ActivateItemAsync(connectingViewModel);
            case ConnectionState.Connected:
                var connectedViewModel = DetermineConnectedViewModel(vpnConnection);
                return ActivateItemAsync(connectedViewModel);
            // MeshnetConnected uses the same helper as Connected. The Meshnet screen is chosen
            // only because the connection parameters resolve to ConnectionType.Meshnet, not
            // because of the state value itself.
            case ConnectionState.MeshnetConnected:
                var connectedViewModelMeshnet = DetermineConnectedViewModel(vpnConnection);
                return ActivateItemAsync(connectedViewModelMeshnet);
            case ConnectionState.AutoConnected:
                var viewModel = DetermineAutoConnectedViewModel(vpnConnection);
                return ActivateItemAsync(viewModel);
            case ConnectionState.OnTrustedNetwork:
                return ActivateItemAsync(_disconnectedWithTrustedNetworkViewModel);
            default:
                return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Runs only when the active screen implements ICarryIpIspInfo; otherwise nothing happens. A
    /// default CancellationToken is passed, so the load cannot be cancelled from here.
    /// </summary>
    public async Task LoadIpInfo(bool silently = false)
    {
        if (ActiveItem is ICarryIpIspInfo ip)
        {
            await ip.LoadIpIspInfo(silently, default);
        }
    }

    /// <summary>
    /// Only standard and specialty have paused screens. A paused Meshnet or unknown connection
    /// returns ActiveItem, so the previous screen stays.
    /// </summary>
    private Screen DeterminePausedViewModel(VpnConnectionState connectionState)
    {
        return DetermineConnectionType(connectionState.ConnectionParameters).ConnectionType switch
        {
            ConnectionType.Standard => _pausedFromStandardViewModel.WithCountry(connectionState.ServerCountryCode()),
            ConnectionType.Specialty => _pausedFromSpecialtyViewModel.WithServerGroup(connectionState.ServerCategory()),
            _ => ActiveItem
        };
    }

    /// <summary>
    /// Meshnet connections fall back to MeshnetOsType.Other when there is no active server.
    /// </summary>
    private Screen DetermineConnectingViewModel(VpnConnectionState connectionState)
    {
        return DetermineConnectionType(connectionState.ConnectionParameters).ConnectionType switch
        {
            ConnectionType.Standard => _connectingToStandardViewModel
                .WithServer(connectionState.ServerName())
                .WithCountry(connectionState.ServerCountryCode())
                .WithCityName(connectionState.CityName())
                .WithCountryName(connectionState.CountryName())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Specialty => _connectingToSpecialtyViewModel
                .WithServer(connectionState.ServerName())
                .WithServerGroup(connectionState.ServerCategory())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Meshnet => _connectingToMeshnetViewModel
                .WithServer(connectionState.ServerName())
                .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType ??
                                   MeshnetOsType.Other),
            _ => ActiveItem
        };
    }

    /// <summary>
    /// Auto-connecting has no Meshnet variant, so a Meshnet or unknown connection type keeps the
    /// current screen.
    /// </summary>
    private Screen DetermineAutoConnectingViewModel(VpnConnectionState connectionState)
    {
        return DetermineConnectionType(connectionState.ConnectionParameters).ConnectionType switch
        {
            ConnectionType.Standard => _autoConnectingToStandardViewModel
                .WithServer(connectionState.ServerName())
                .WithCountry(connectionState.ServerCountryCode())
                .WithCityName(connectionState.CityName())
                .WithCountryName(connectionState.CountryName())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Specialty => _autoConnectingToSpecialtyViewModel
                .WithServer(connectionState.ServerName())
                .WithServerGroup(connectionState.ServerCategory())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            _ => ActiveItem,
        };
    }

    /// <summary>
    /// The dedicated-IP flag comes from DetermineConnectionType. For example, CountryCodeAndGroup
    /// with ServerGroup.Country gives (Standard, true), so the standard screen is marked dedicated.
    /// </summary>
    private Screen DetermineAutoConnectedViewModel(VpnConnectionState connectionState)
    {
        var (connectionType, isDedicatedIp) = DetermineConnectionType(connectionState.ConnectionParameters);

        return connectionType switch
        {
            ConnectionType.Standard => _autoConnectedToStandardViewModel
                .WithServer(connectionState.ServerName())
                .WithCountry(connectionState.ServerCountryCode())
                .WithDedicated(isDedicatedIp)
                .WithCityName(connectionState.CityName())
                .WithCountryName(connectionState.CountryName())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Specialty => _autoConnectedToSpecialtyViewModel
                .WithServer(connectionState.ServerName())
                .WithServerGroup(connectionState.ServerCategory())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            _ => ActiveItem
        };
    }

    /// <summary>
    /// Unlike the connecting and auto-connected helpers, this also hands the standard and specialty
    /// screens a server query from BuildVpnServerQuery.
    /// </summary>
    private Screen DetermineConnectedViewModel(VpnConnectionState connectionState)
    {
        var (connectionType, isDedicatedIp) = DetermineConnectionType(connectionState.ConnectionParameters);

        return connectionType switch
        {
            ConnectionType.Standard => _connectedToStandardViewModel
                .WithServer(connectionState.ServerName())
                .WithCountry(connectionState.ServerCountryCode())
                .WithDedicated(isDedicatedIp)
                .WithServerQuery(BuildVpnServerQuery(connectionState))
                .WithCityName(connectionState.CityName())
                .WithCountryName(connectionState.CountryName())
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Specialty => _connectedToSpecialtyViewModel
                .WithServer(connectionState.ServerName())
                .WithServerGroup(connectionState.ServerCategory())
                .WithServerQuery(BuildVpnServerQuery(connectionState))
                .WithServerNumber(connectionState.ServerNumber())
                .WithProtocol(connectionState.Protocol()),
            ConnectionType.Meshnet => _connectedToMeshnetViewModel
                .WithServer(connectionState.ServerName())
                .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType ??
                                   MeshnetOsType.Other),
            _ => ActiveItem
        };
    }

    /// <summary>
    /// Returns the original query unchanged when no specific server ID was requested or the group
    /// is Country, and returns null when there are no connection parameters. Otherwise it builds a
    /// new query from only the active server's country, the group (Wildcard if missing) and the
    /// protocol, without passing on the specific server ID. For example, a connection to one chosen
    /// P2P server yields a query for P2P in that server's country.
    /// </summary>
    private static VpnServerQuery? BuildVpnServerQuery(VpnConnectionState connectionState)
    {
        if (connectionState.ConnectionParameters?.Query.SpecificServerID is null ||
            connectionState.ConnectionParameters?.Query.ServerGroup == ServerGroup.Country)
        {
            return connectionState.ConnectionParameters?.Query;
        }

        var builder = new VpnServerQueryBuilder();
        builder.InCountry(connectionState.ActiveServer?.MetaData.CountryId);
        builder.OfServerGroup(connectionState.ConnectionParameters?.Query.ServerGroup ?? ServerGroup.Wildcard);

        // The UI/ViewModel part of the app should not handle VpnServerQuery. However, this change would require architecture change.
        // Until this change is made we must set selected VPN protocol to the query, so it could be loaded later in apply server query actions.
        builder.OfVpnProtocol(connectionState.ConnectionParameters?.Query.Protocol);

        return builder.Build();
    }

    /// <summary>
    /// Returns (Unknown, false) when the parameters or their connection type are null. Every case
    /// except CountryCode returns directly from the switch; CountryCode breaks out of it and is
    /// resolved by the feature flag below.
    /// </summary>
    private (ConnectionType ConnectionType, bool IsDedicatedIp) DetermineConnectionType(UiConnectParameters? connectionParameters)
    {
        if (connectionParameters?.ConnectionType is not null)
        {
            switch (connectionParameters.ConnectionType)
            {
                case UiConnectionType.CountryCode:
                    break;
                case UiConnectionType.None:
                case UiConnectionType.QuickConnect:
                case UiConnectionType.Recent:
                case UiConnectionType.Favorite:
                case UiConnectionType.City:
                case UiConnectionType.Server:
                    return (ConnectionType.Standard, false);
                // This guarded case must come before the plain CountryCodeAndGroup case, so that
                // Country-group queries count as standard with a dedicated IP and every other
                // group counts as specialty.
                case UiConnectionType.CountryCodeAndGroup when connectionParameters.Query.ServerGroup.Equals(ServerGroup.Country):
                    return (ConnectionType.Standard, true);
                case UiConnectionType.CountryCodeAndGroup:
                case UiConnectionType.SpecificGroup:
                case UiConnectionType.QuickConnectOfGroup:
                case UiConnectionType.Political:
                case UiConnectionType.CategoryCity:
                case UiConnectionType.CategoryServer:
                    return (ConnectionType.Specialty, false);
                case UiConnectionType.Meshnet:
                    return (ConnectionType.Meshnet, false);
                default:
                    return (ConnectionType.Unknown, false);
            }

            // When the flag is on, the query's server group decides the type. For example, a P2P
            // group gives (Specialty, false) and a Country group gives (Standard, true). When the
            // flag is off, CountryCode is always standard and not dedicated.
            if (_featureConfig.CurrentValue.IsQuickConnectDependentOnPreferredLocation)
            {
                return (ToConnectionType(connectionParameters.Query.ServerGroup),
                    connectionParameters.Query.ServerGroup == ServerGroup.Country);
            }

            return (ConnectionType.Standard, false);
        }

        return (ConnectionType.Unknown, false);
    }

    /// <summary>
    /// The notification's contents are not read; the current state is taken from the service. The
    /// IP lookup comes after the switch so it targets the newly active screen, and it is not
    /// silent.
    /// </summary>
    public async Task Handle(ConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        await ChangeStateScreen(_connectionStateService.State.State);
        await LoadIpInfo();
    }

    /// <summary>
    /// Country and Wildcard count as standard; Secure, P2P, Dedicated and DoubleVpn count as
    /// specialty. Any other group gives Unknown, which makes the Determine helpers keep the current
    /// screen.
    /// </summary>
    public static ConnectionType ToConnectionType(ServerGroup serverGroup)
    {
        return serverGroup switch
        {
            ServerGroup.Country or ServerGroup.Wildcard => ConnectionType.Standard,
            ServerGroup.Secure or ServerGroup.P2P or ServerGroup.Dedicated or ServerGroup.DoubleVpn
                => ConnectionType.Specialty,
            _ => ConnectionType.Unknown,
        };
    }
}
