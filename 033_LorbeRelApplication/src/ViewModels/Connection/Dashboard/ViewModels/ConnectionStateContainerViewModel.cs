/*
 * Chooses which connection-state screen the dashboard shows and fills it with server, location and
 * auto-connect details. The conductor keeps one active child among the injected state screens.
 * ChangeStateScreen is reached from startup, from conductor activation and from each
 * ConnectionStateChanged notification, and it always reads the current state from
 * IConnectionStateService. A mapping step picks a screen and sets it up through its With calls,
 * and the conductor then activates it. A language change pushes freshly translated city and
 * country names into the screens that display them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting;
using DisconnectedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.FeatureConfig;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using UiConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

/// <summary>
/// Conductor with one active screen; it also handles ConnectionStateChanged events, so the active
/// screen follows connection state changes as well as startup and activation.
/// </summary>
public class ConnectionStateContainerViewModel : Conductor<Screen>.Collection.OneActive, IAfterStartup
    , ISubscribedEventHandler<ConnectionStateChanged>
{
    /// <summary>
    /// The state screens are held for the lifetime of this conductor and set up again on every
    /// state change, so one instance of each serves every connection it displays.
    /// </summary>
    private readonly DisconnectedViewModel _disconnectedViewModel;
    private readonly FindingServerViewModel _findingServerViewModel;
    private readonly ConnectingToStandardViewModel _connectingToStandardViewModel;
    private readonly ConnectingToMeshnetViewModel _connectingToMeshnetViewModel;
    private readonly ConnectedToStandardViewModel _connectedToStandardViewModel;
    private readonly ConnectedToSpecialtyViewModel _connectedToSpecialtyViewModel;
    private readonly ConnectedToMeshnetViewModel _connectedToMeshnetViewModel;
    private readonly PausedViewModel _pausedViewModel;
    /// <summary>
    /// Source of the current UI connection state and VPN connection details; every screen decision
    /// reads it at that moment.
    /// </summary>
    private readonly IConnectionStateService _connectionStateService;
    private readonly ILogger<ConnectionStateContainerViewModel> _logger;
    /// <summary>
    /// Both option monitors are read through CurrentValue at each use, so a changed setting takes
    /// effect on the next state change or language change.
    /// </summary>
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IServerStore _serverStore;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public ConnectionStateContainerViewModel(
        DisconnectedViewModel disconnectedViewModel,
        FindingServerViewModel findingServerViewModel,
        ConnectingToStandardViewModel connectingToStandardViewModel,
        ConnectingToMeshnetViewModel connectingToMeshnetViewModel,
        ConnectedToStandardViewModel connectedToStandardViewModel,
        ConnectedToSpecialtyViewModel connectedToSpecialtyViewModel,
        PausedViewModel pausedViewModel,
        ConnectedToMeshnetViewModel connectedToMeshnetViewModel,
        IConnectionStateService connectionStateService,
        ILogger<ConnectionStateContainerViewModel> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IServerStore serverStore,
        ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ITranslationProvider translationProvider)
    {
        _disconnectedViewModel = disconnectedViewModel;
        _findingServerViewModel = findingServerViewModel;
        _connectingToStandardViewModel = connectingToStandardViewModel;
        _connectingToMeshnetViewModel = connectingToMeshnetViewModel;
        _connectedToStandardViewModel = connectedToStandardViewModel;
        _connectedToSpecialtyViewModel = connectedToSpecialtyViewModel;
        _connectedToMeshnetViewModel = connectedToMeshnetViewModel;
        _pausedViewModel = pausedViewModel;
        _connectionStateService = connectionStateService;
        _logger = logger;
        _featureConfig = featureConfig;
        _serverStore = serverStore;
        _locationNameTranslator = locationNameTranslator;
        _connectionFeatureConfig = connectionFeatureConfig;

        this.EnableActiveItemSynchronization();
        // Registers HandleLanguageChanged with the translation provider so displayed location
        // names can be refreshed when the language changes.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// Evaluated on every access, so toggling the setting switches between translated and raw names
    /// on the next lookup.
    /// </summary>
    private bool IsLocationNameTranslationEnabled => _connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    public Task OnAfterStartup()
    {
        // The screen change is not awaited, so startup finishes at once; the pending task goes to
        // SafeIgnore along with the logger.
        ChangeStateScreen(_connectionStateService.State.State).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public Task Handle(ConnectionStateChanged notification, CancellationToken ct)
    {
        // The notification's own contents are not used; the state is read again from the service
        // when the event is handled.
        return ChangeStateScreen(_connectionStateService.State.State);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);
        // The base activation runs first, then the screen matching the current state is activated.
        await ChangeStateScreen(_connectionStateService.State.State);
    }

    private static TranslationKeys GetFindingServerTitleKey(ServerGroup? serverGroup)
    {
        // Only the Groups server group gets the "finding your server" title; null or any other
        // group gets the recommended-server title.
        return serverGroup == ServerGroup.Groups ? TranslationKeys.FindingYourServer : TranslationKeys.FindingARecommendedServer;
    }

    /// <summary>
    /// Country maps to Standard, the listed specialty-type groups map to Specialty, and any other
    /// group is Unknown, which keeps the current screen when it reaches the connecting or connected
    /// mapping.
    /// </summary>
    private static ConnectionType MapToConnectionType(ServerGroup serverGroup) => serverGroup switch
    {
        ServerGroup.Country => ConnectionType.Standard,
        ServerGroup.Specialty or ServerGroup.P2P or ServerGroup.Obfuscated or ServerGroup.Onion or ServerGroup.DoubleVpn or ServerGroup.Groups => ConnectionType.Specialty,
        _ => ConnectionType.Unknown
    };

    private async Task ChangeStateScreen(ConnectionState state)
    {
        _logger.LogInformation("Changing UI state to: {connectionState}", state);
        // The VPN connection details are read once and handed to every helper, so all parts of one
        // screen update come from the same snapshot.
        VpnConnectionState connectionState = _connectionStateService.State.VpnConnection;
        // MeshnetConnected always reports not auto-connected. States not listed map to null, and
        // the active screen then stays unchanged.
        Screen? viewModel = state switch
        {
            ConnectionState.Disconnected or ConnectionState.OnTrustedNetwork => _disconnectedViewModel,
            ConnectionState.Paused => DeterminePausedViewModel(connectionState),
            ConnectionState.FindingServer or ConnectionState.FindingServerOnAutoConnect
                => await DetermineFindingServerViewModel(connectionState, state),
            ConnectionState.Connecting or ConnectionState.AutoConnecting
                => DetermineConnectingViewModel(connectionState, state == ConnectionState.AutoConnecting),
            ConnectionState.Connected or ConnectionState.AutoConnected
                => DetermineConnectedViewModel(connectionState, state == ConnectionState.AutoConnected),
            ConnectionState.MeshnetConnected =>
                DetermineConnectedViewModel(connectionState, false),
            _ => null
        };

        if (viewModel is not null)
        {
            await ActivateItemAsync(viewModel);
        }
    }

    private async Task<Screen> DetermineFindingServerViewModel(VpnConnectionState connectionState, ConnectionState state)
    {
        // The country code lookup is awaited first, because it may call the server store before
        // the finding-server screen is set up.
        return _findingServerViewModel
            .WithCountry(await GetCountryCode(connectionState))
            .WithTitleKey(GetFindingServerTitleKey(connectionState.ConnectionParameters?.Query.ServerGroup))
            .WithAutoConnect(state == ConnectionState.FindingServerOnAutoConnect);
    }

    private async Task<string> GetCountryCode(VpnConnectionState connectionState)
    {
        UiConnectParameters? connectionParameters = connectionState.ConnectionParameters;
        // With no parameters or no query there is nothing to look up, so the flag is cleared with
        // an empty code.
        if (connectionParameters?.Query is null)
        {
            return string.Empty;
        }

        string? directServerCountryCode = connectionParameters.DirectServerToConnect?.MetaData.CountryCode;
        // For the Groups server group with a direct server whose country code is set, that code
        // wins. Otherwise a CountryId such as 12 is looked up in the server store, and a null
        // result becomes an empty string. A missing CountryId also gives an empty string.
        return connectionParameters.Query.ServerGroup == ServerGroup.Groups && directServerCountryCode is not null
            ? directServerCountryCode
            : connectionParameters.Query.CountryId is int countryId
                ? await _serverStore.GetCountryCode(countryId) ?? string.Empty
                : string.Empty;
    }

    /// <summary>
    /// The paused screen only needs display names, which may be translated depending on the feature
    /// setting.
    /// </summary>
    private PausedViewModel DeterminePausedViewModel(VpnConnectionState connectionState)
    {
        return _pausedViewModel
            .WithCityName(GetCityDisplayName(connectionState))
            .WithCountryName(GetCountryDisplayName(connectionState));
    }

    private Screen DetermineConnectingViewModel(VpnConnectionState connectionState, bool isAutoConnect)
    {
        if (connectionState.Protocol().IsCalroRio())
        {
            return _connectingToStandardViewModel
                .WithCountry(connectionState.ServerCountryCode())
                .WithCityName(GetCityDisplayName(connectionState))
                .WithCountryName(GetCountryDisplayName(connectionState))
                .WithServerGroup(ServerGroup.Obfuscated)
                .WithAutoConnect(isAutoConnect);
        }

        // Standard and Specialty connections share the standard connecting screen and differ only
        // in the server group passed. A Meshnet connection never shows auto-connect here. Null
        // parameters or an unmatched type map to Unknown and return the current ActiveItem, which
        // can be null before any screen was active.
        return DetermineConnectionType(connectionState.ConnectionParameters!) switch
        {
            ConnectionType.Standard or ConnectionType.Specialty =>
                _connectingToStandardViewModel
                    .WithCountry(connectionState.ServerCountryCode())
                    .WithCityName(GetCityDisplayName(connectionState))
                    .WithCountryName(GetCountryDisplayName(connectionState))
                    .WithServerGroup(connectionState.ConnectionParameters!.Query.ServerGroup)
                    .WithAutoConnect(isAutoConnect),
            ConnectionType.Meshnet =>
                _connectingToMeshnetViewModel
                    .WithServer(connectionState.ServerName())
                    .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType
                                       ?? default)
                    .WithAutoConnect(false),
            _ => ActiveItem
        };
    }

    /// <summary>
    /// Mirrors the connecting mapping but uses separate screens for Standard and Specialty, and
    /// passes the auto-connected flag on to the meshnet screen as well.
    /// </summary>
    private Screen DetermineConnectedViewModel(VpnConnectionState connectionState, bool isAutoConnected)
    {

        if (connectionState.Protocol().IsCalroRio())
        {
            return _connectedToSpecialtyViewModel
                .WithServerGroup(ServerGroup.Obfuscated)
                .WithCityName(GetCityDisplayName(connectionState))
                .WithCountryName(GetCountryDisplayName(connectionState))
                .WithCountry(connectionState.ServerCountryCode())
                .WithAutoConnect(isAutoConnected);
        }

        // Only the Specialty screen receives the query's server group; the Standard screen shows
        // country and city alone.
        return DetermineConnectionType(connectionState.ConnectionParameters!) switch
        {
            ConnectionType.Standard =>
                _connectedToStandardViewModel
                    .WithCityName(GetCityDisplayName(connectionState))
                    .WithCountryName(GetCountryDisplayName(connectionState))
                    .WithCountry(connectionState.ServerCountryCode())
                    .WithAutoConnect(isAutoConnected),
            ConnectionType.Specialty =>
                _connectedToSpecialtyViewModel
                    .WithServerGroup(connectionState.ConnectionParameters!.Query.ServerGroup)
                    .WithCityName(GetCityDisplayName(connectionState))
                    .WithCountryName(GetCountryDisplayName(connectionState))
                    .WithCountry(connectionState.ServerCountryCode())
                    .WithAutoConnect(isAutoConnected),
            ConnectionType.Meshnet =>
                _connectedToMeshnetViewModel
                    .WithServer(connectionState.ServerName())
                    .ToOperatingSystem(connectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType
                                       ?? default)
                    .WithAutoConnect(isAutoConnected),
            _ => ActiveItem
        };
    }

    private string GetCityDisplayName(VpnConnectionState connectionState)
    {
        // The translator gets the active server's city code, which is null when there is no active
        // server, plus the untranslated city name from the connection state.
        return IsLocationNameTranslationEnabled
             ? _locationNameTranslator.City(connectionState.ActiveServer?.MetaData.CityCode,
                connectionState.CityName()) : connectionState.CityName();
    }

    private string GetCountryDisplayName(VpnConnectionState connectionState)
    {
        // Like the city lookup, but keyed by the server's country code, with the raw country name
        // passed alongside it.
        return IsLocationNameTranslationEnabled
            ? _locationNameTranslator.Country(connectionState.ServerCountryCode(),
                connectionState.CountryName()) : connectionState.CountryName();
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Location names are refreshed first, then the specialty screen is told to re-read
        // ServerGroupName so its bound view picks up the new language.
        UpdateLocationNames();
        _connectedToSpecialtyViewModel.NotifyOfPropertyChange(nameof(ConnectedToSpecialtyViewModel.ServerGroupName));
    }

    private void UpdateLocationNames()
    {
        // Reads the connection state at the moment of the language change, not the one used for
        // the last screen change.
        VpnConnectionState? connectionState = _connectionStateService.State.VpnConnection;
        string cityDisplayName = GetCityDisplayName(connectionState);
        string countryDisplayName = GetCountryDisplayName(connectionState);

        // Only these four screens get names; the finding-server and meshnet screens show none, so
        // they are not touched.
        _pausedViewModel.WithCityName(cityDisplayName).WithCountryName(countryDisplayName);
        _connectingToStandardViewModel.WithCityName(cityDisplayName).WithCountryName(countryDisplayName);
        _connectedToStandardViewModel.WithCityName(cityDisplayName).WithCountryName(countryDisplayName);
        _connectedToSpecialtyViewModel.WithCityName(cityDisplayName).WithCountryName(countryDisplayName);
    }

    /// <summary>
    /// Arm order matters. Quick is first checked against the preferred-location flag: when it is
    /// on, Quick follows MapToConnectionType, so a Quick connect to a P2P group counts as Specialty
    /// and one to an unmapped group counts as Unknown. When the flag is off, Quick falls through to
    /// Standard. A null parameter object gives Unknown.
    /// </summary>
    private ConnectionType DetermineConnectionType(UiConnectParameters connectionParameters)
        => connectionParameters?.ConnectionType switch
        {
            UiConnectionType.Quick when _featureConfig.CurrentValue.IsQuickConnectDependentOnPreferredLocation =>
                MapToConnectionType(connectionParameters.Query.ServerGroup),
            UiConnectionType.Quick or UiConnectionType.Reconnect or UiConnectionType.ConnectToCountry or UiConnectionType.AutoConnect
                or UiConnectionType.ConnectToRecent or UiConnectionType.ConnectToCity
                => ConnectionType.Standard,
            UiConnectionType.P2P or UiConnectionType.ConnectToGroup
                or UiConnectionType.ConnectToServer or UiConnectionType.MediaStreamingRouting
                => ConnectionType.Specialty,
            UiConnectionType.Meshnet => ConnectionType.Meshnet,
            _ => ConnectionType.Unknown
        };
}
