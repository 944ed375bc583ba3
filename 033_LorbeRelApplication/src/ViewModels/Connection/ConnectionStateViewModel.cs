/*
 * Caliburn.Micro conductor that shows one connection-state screen at a time, chosen from the
 * current state held by IConnectionStateService. On activation, in OnBeforeDisplayRootView and on
 * every ConnectionStateChanged message, ChangeStateScreen reads the state and picks a screen. For
 * most states a Determine* helper narrows the choice with DetermineConnectionType and passes the
 * screen its server name, country, group or meshnet OS. LoadIpInfo then asks the active screen for
 * IP and ISP data if it supports that. AutoConnectChanged messages only push network flags into
 * the two auto-connected screens.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Connection.State;
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Application.ViewModels.Connection.States.Connected;
using LorbeRel.Application.ViewModels.Connection.States.Connecting;
using LorbeRel.Application.ViewModels.Connection.States.Disconnected;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Startup;
using IBeforeDisplayRootView = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeDisplayRootView;
using DisconnectedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel;
using DisconnectedWithTrustedNetworkViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedWithTrustedNetworkViewModel;
using OfflineStateViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.OfflineStateViewModel;
using PausedFromSpecialtyViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.PausedFromSpecialtyViewModel;

namespace LorbeRel.Application.ViewModels.Connection;

/// <summary>
/// With OneActive, activating a screen deactivates the previous one, and a screen is added to Items
/// the first time it is activated.
/// </summary>
public class ConnectionStateViewModel :
    Conductor<Screen>.Collection.OneActive,
    IBeforeDisplayRootView,
    IAppEvent,
    ISubscribedEventHandler<ConnectionStateChanged>,
    ISubscribedEventHandler<AutoConnectChanged>
{
    /// <summary>
    /// Each screen is an injected instance that is reused: every state change reactivates one of
    /// these same objects after calling its With* methods, rather than creating a new screen.
    /// </summary>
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
    private readonly OfflineStateViewModel _offlineStateViewModel;
    private readonly PausedFromSpecialtyViewModel _pausedFromSpecialtyViewModel;
    private readonly AutoConnectingToSpecialtyViewModel _autoConnectingToSpecialtyViewModel;
    private readonly AutoConnectingToStandardViewModel _autoConnectingToStandardViewModel;
    private readonly AutoConnectedToSpecialtyViewModel _autoConnectedToSpecialtyViewModel;
    private readonly AutoConnectedToStandardViewModel _autoConnectedToStandardViewModel;
    private readonly DisconnectedWithTrustedNetworkViewModel _disconnectedWithTrustedNetworkViewModel;
    /// <summary>
    /// The service is read afresh on every change; the handlers never use the
    /// ConnectionStateChanged message's own content.
    /// </summary>
    private readonly IConnectionStateService _connectionStateService;
    private readonly ILogger<ConnectionStateViewModel> _logger;

    public ConnectionStateViewModel(DisconnectedViewModel disconnected,
        FindingServerViewModel findingServerViewModel,
        FindingServerOnAutoConnectViewModel findingServerOnAutoConnectViewModel,
        ConnectingToStandardViewModel connectingToStandardViewModel,
        ConnectingToSpecialtyViewModel connectingToSpecialtyViewModel,
        ConnectingToMeshnetViewModel connectingToMeshnetViewModel,
        ConnectedToStandardViewModel connectedToStandardViewModel,
        ConnectedToSpecialtyViewModel connectedToSpecialtyViewModel,
        OfflineStateViewModel offlineStateViewModel,
        PausedFromStandardViewModel pausedFromStandardViewModel,
        PausedFromSpecialtyViewModel pausedFromSpecialtyViewModel,
        ConnectedToMeshnetViewModel connectedToMeshnetViewModel,
        AutoConnectingToSpecialtyViewModel autoConnectingToSpecialtyViewModel,
        AutoConnectingToStandardViewModel autoConnectingToStandardViewModel,
        AutoConnectedToSpecialtyViewModel autoConnectedToSpecialtyViewModel,
        AutoConnectedToStandardViewModel autoConnectedToStandardViewModel,
        DisconnectedWithTrustedNetworkViewModel disconnectedWithTrustedNetworkViewModel,
        IConnectionStateService connectionStateService,
        ILogger<ConnectionStateViewModel> logger)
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
        _offlineStateViewModel = offlineStateViewModel;
        _pausedFromStandardViewModel = pausedFromStandardViewModel;
        _pausedFromSpecialtyViewModel = pausedFromSpecialtyViewModel;
        _autoConnectingToSpecialtyViewModel = autoConnectingToSpecialtyViewModel;
        _autoConnectingToStandardViewModel = autoConnectingToStandardViewModel;
        _autoConnectedToSpecialtyViewModel = autoConnectedToSpecialtyViewModel;
        _autoConnectedToStandardViewModel = autoConnectedToStandardViewModel;
        _disconnectedWithTrustedNetworkViewModel= disconnectedWithTrustedNetworkViewModel;
        _connectionStateService = connectionStateService;
        _logger = logger;
        this.EnableActiveItemSynchronization();
    }

    public Task Handle(AutoConnectChanged message, CancellationToken cancellationToken)
    {
        // Both auto-connected screens get the flags, not just the active one, so whichever is
        // shown next already reflects the latest network state.
        _autoConnectedToSpecialtyViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);
        _autoConnectedToStandardViewModel.SetNetworkState(message.IsNetworkAutoConnectable, message.IsWifiTrusted);

        return Task.CompletedTask;
    }

    public Task OnBeforeDisplayRootView()
    {
        // Both tasks are started and handed to SafeIgnore without being awaited, so this method
        // completes without waiting for the screen switch or the IP lookup.
        ChangeStateScreen(_connectionStateService.State.State).SafeIgnore();
        LoadIpInfo().SafeIgnore();

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The base activation runs first. The screen is then brought in line with the state as it
        // is now, so reopening the view shows the current state rather than the last screen shown.
        await base.OnActivateAsync(cancellationToken);

        await ChangeStateScreen(_connectionStateService.State.State);
    }

    /// <summary>
    /// Maps a coarse state to a screen. The state comes in as a parameter, while VpnConnection is
    /// read from the service at call time, and the helpers use it to pick between standard,
    /// specialty and meshnet variants.
    /// </summary>
    private Task ChangeStateScreen(ViewModels.Connection.States.ConnectionState state)
    {
        _logger.LogInformation("Changing UI state to: {connectionState}", state);

        var vpnConnection = _connectionStateService.State.VpnConnection;

        switch (state)
        {
            case ViewModels.Connection.States.ConnectionState.Disconnected:
                return ActivateItemAsync(_disconnected);
            case ViewModels.Connection.States.ConnectionState.Paused:
                var pausedScreen = DeterminePausedViewModel(vpnConnection);
                return ActivateItemAsync(pausedScreen);
            case ViewModels.Connection.States.ConnectionState.FindingServer:
                return ActivateItemAsync(_findingServerViewModel);
            case ViewModels.Connection.States.ConnectionState.FindingServerOnAutoConnect:
                return ActivateItemAsync(_findingServerOnAutoConnectViewModel);
            case ViewModels.Connection.States.ConnectionState.AutoConnecting:
                var autoConnectingScreen = DetermineAutoConnectingViewModel(vpnConnection);
                return ActivateItemAsync(autoConnectingScreen);
            case ViewModels.Connection.States.ConnectionState.Connecting:
                var connectingScreen = DetermineConnectingViewModel(vpnConnection);
                return ActivateItemAsync(connectingScreen);
            case ViewModels.Connection.States.ConnectionState.Connected:
                var connectedScreen = DetermineConnectedViewModel(vpnConnection);
                return ActivateItemAsync(connectedScreen);
            case ViewModels.Connection.States.ConnectionState.MeshnetConnected:
                // MeshnetConnected goes through the same helper as Connected; the meshnet screen
                // is picked only if DetermineConnectionType returns Meshnet, otherwise a standard
                // or specialty connected screen is shown.
                var meshnetScreen = DetermineConnectedViewModel(vpnConnection);
                return ActivateItemAsync(meshnetScreen);
            case ViewModels.Connection.States.ConnectionState.Offline:
                return ActivateItemAsync(_offlineStateViewModel);
            case ViewModels.Connection.States.ConnectionState.AutoConnected:
                var autoConnectedScreen = DetermineAutoConnectedViewModel(vpnConnection);
                return ActivateItemAsync(autoConnectedScreen);
            case ViewModels.Connection.States.ConnectionState.OnTrustedNetwork:
                return ActivateItemAsync(_disconnectedWithTrustedNetworkViewModel);
            // Unlisted states return a completed task without activating anything, keeping the
            // current screen.
            default:
                return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Does nothing unless the active screen implements ICarryIpIspInfo; silently is passed through
    /// unchanged, and the token given is CancellationToken.None.
    /// </summary>
    public async Task LoadIpInfo(bool silently = false)
    {
        if (ActiveItem is ICarryIpIspInfo screen)
        {
            await screen.LoadIpIspInfo(silently, default);
        }
    }

    /// <summary>
    /// Only Standard gets the standard paused screen. Specialty, Meshnet and Unknown all fall
    /// through to the specialty paused screen, which is given the server category rather than a
    /// country.
    /// </summary>
    private Screen DeterminePausedViewModel(VpnConnectionState connectionState)
    {
        var connectionParameters = connectionState.ConnectionParameters;
        var type = DetermineConnectionType(connectionParameters);
        
        switch (type)
        {
            case ConnectionType.Standard:
                return _pausedFromStandardViewModel
                    .WithCountry(connectionState.ServerCountryCode());
            case ConnectionType.Specialty:
            default:
                return _pausedFromSpecialtyViewModel
                    .WithServerGroup(connectionState.ServerCategory());
        }
    }

    /// <summary>
    /// Unlike the auto-connect helpers, this one has a meshnet branch. An Unknown type returns the
    /// current ActiveItem, so ActivateItemAsync reactivates what is already shown and the screen
    /// does not change.
    /// </summary>
    private Screen DetermineConnectingViewModel(VpnConnectionState connectionState)
    {
        var connectionParameters = connectionState.ConnectionParameters;
        var type = DetermineConnectionType(connectionParameters);

        switch (type)
        {
            case ConnectionType.Standard:
                return _connectingToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode());
            case ConnectionType.Specialty:
                return _connectingToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory());
            case ConnectionType.Meshnet:
                return _connectingToMeshnetViewModel
                    .WithServer(connectionState.ServerName())
                    .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType
                        ?? default);
            default:
                return ActiveItem;
        }
    }

    /// <summary>
    /// Only Standard and Specialty have auto-connecting screens; a Meshnet or Unknown type keeps
    /// the current ActiveItem.
    /// </summary>
    private Screen DetermineAutoConnectingViewModel(VpnConnectionState connectionState)
    {
        var connectionParameters = connectionState.ConnectionParameters;
        var type = DetermineConnectionType(connectionParameters);

        switch (type)
        {
            case ConnectionType.Standard:
                return _autoConnectingToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode());
            case ConnectionType.Specialty:
                return _autoConnectingToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory());
            default:
                return ActiveItem;
        }
    }

    /// <summary>
    /// Same split as the auto-connecting helper: Meshnet and Unknown keep ActiveItem. The screens
    /// returned here are the ones Handle(AutoConnectChanged) keeps updated with network flags.
    /// </summary>
    private Screen DetermineAutoConnectedViewModel(VpnConnectionState connectionState)
    {
        var connectionParameters = connectionState.ConnectionParameters;
        var type = DetermineConnectionType(connectionParameters);

        switch (type)
        {
            case ConnectionType.Standard:
                return _autoConnectedToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode());
            case ConnectionType.Specialty:
                return _autoConnectedToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory());
            default:
                return ActiveItem;
        }
    }

    /// <summary>
    /// The result depends only on the connection parameters, not on whether Connected or
    /// MeshnetConnected was reported; meshnet screens get the OS type with the same null fallback
    /// as when connecting.
    /// </summary>
    private Screen DetermineConnectedViewModel(VpnConnectionState connectionState)
    {
        var connectionParameters = connectionState.ConnectionParameters;
        var type = DetermineConnectionType(connectionParameters);

        switch (type)
        {
            case ConnectionType.Standard:
                return _connectedToStandardViewModel
                    .WithServer(connectionState.ServerName())
                    .WithCountry(connectionState.ServerCountryCode());
            case ConnectionType.Specialty:
                return _connectedToSpecialtyViewModel
                    .WithServer(connectionState.ServerName())
                    .WithServerGroup(connectionState.ServerCategory());
            case ConnectionType.Meshnet:
                return _connectedToMeshnetViewModel
                    .WithServer(connectionState.ServerName())
                    .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType
                                       ?? default);
            default:
                return ActiveItem;
        }
    }

    /// <summary>
    /// Collapses the detailed UI connection type into the four local categories. A null parameter
    /// object makes the switch value null, which matches no case and so gives Unknown; any enum
    /// value not listed gives Unknown too.
    /// </summary>
    private ConnectionType DetermineConnectionType(UiConnectParameters? connectionParameters)
    {
        switch (connectionParameters?.ConnectionType)
        {
            // This guarded case is tested before the plain SpecialityCountry case.
            // SpecialityCountry with the Double server group is therefore treated as Standard,
            // while SpecialityCountry with any other group reaches the Specialty branch.
            // connectionParameters cannot be null here, because its ConnectionType already
            // matched.
            case LorbeRel.Core.Models.UiStates.ConnectionType.SpecialityCountry when
                connectionParameters.Query.ServerGroup.Equals(LorbeRel.Core.Models.Servers.ServerGroup.Double):
            case LorbeRel.Core.Models.UiStates.ConnectionType.None:
            // Together with None just above, these plain location choices map to Standard.
            case LorbeRel.Core.Models.UiStates.ConnectionType.Standard:
            case LorbeRel.Core.Models.UiStates.ConnectionType.Country:
            case LorbeRel.Core.Models.UiStates.ConnectionType.City:
                return ConnectionType.Standard;

            case LorbeRel.Core.Models.UiStates.ConnectionType.SpecialityCountry:
            case LorbeRel.Core.Models.UiStates.ConnectionType.Speciality:
            case LorbeRel.Core.Models.UiStates.ConnectionType.SpecialityGroup:
            case LorbeRel.Core.Models.UiStates.ConnectionType.SpecialityCountryGroup:
                return ConnectionType.Specialty;

            case LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet:
                return ConnectionType.Meshnet;
        }

        // Reached for null parameters and unlisted values. Callers then keep ActiveItem, except
        // the paused helper, which shows the specialty screen.
        return ConnectionType.Unknown;
    }

    public async Task Handle(ConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // The screen switch is awaited first so that LoadIpInfo inspects the newly activated
        // screen; LoadIpInfo is called with silently left at false.
        await ChangeStateScreen(_connectionStateService.State.State);
        await LoadIpInfo();
    }
}
