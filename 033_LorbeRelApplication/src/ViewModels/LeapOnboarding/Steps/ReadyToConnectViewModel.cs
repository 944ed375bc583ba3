/*
 * Final onboarding step that shows the location the user will connect to and then sends the
 * connect request. On activation it loads the preferred location in the background: when fastest
 * is chosen it fetches the best server and keeps it in _fastestServer; otherwise it looks up the
 * chosen country in the server list and marks dedicated-server queries. The connect button logs
 * analytics, waits briefly, asks to navigate next and then waits until this screen is deactivated.
 * AfterAllStepsCompleted then publishes a connection request built from the same
 * preferred-location settings.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using System.Resources;
using LorbeRel.FeatureConfig;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

public class ReadyToConnectViewModel : Screen, ILeapOnboardingStep
{
    /// <summary>
    /// Completed by OnDeactivateAsync, and ConnectClicked awaits it so the command stays busy until
    /// the screen has been left. It is created once and never reset, so once it has completed,
    /// later waits finish at once.
    /// </summary>
    private readonly TaskCompletionSource _deactivateTaskCompletionSource = new();

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<ReadyToConnectViewModel> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly SearchConnectionTargetGroupedObservableCollection _servers;

    private readonly IBridaLiaAnalytics _analytics;
    private readonly IUiConnectionParametersBuilder _uiConnectionParametersBuilder;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IBestServerProvider _bestServerProvider;

    /// <summary>
    /// Set only on the fastest-server path of RefreshChosenServerData, and passed by RequestConnect
    /// as the direct server; it stays null until the refresh has stored the best server.
    /// </summary>
    private ServerDescription? _fastestServer;
    public IAsyncRelayCommand ConnectButtonClickedCommand { get; }
    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems { get; } = LeapOnboardingGenericComponentsVisibility.TitleOnly;
    public bool IsProgressible => false;
    public int Position => 50;
    public string AnalyticsScreenName => "onboarding_connection_block";
    public event EventHandler? NavigateNextRequested;
    
    public FlagType? CountryFlag
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CountryFlag));
        }
    }

    public string? CountryName
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CountryName));
        }
    }

    public bool IsDedicatedServer
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsDedicatedServer));
        }
    }

    public ReadyToConnectViewModel(
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics,
        IUiConnectionParametersBuilder uiConnectionParametersBuilder,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IBestServerProvider bestServerProvider,
        ILogger<ReadyToConnectViewModel> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILocationNameTranslator locationNameTranslator,
        SearchConnectionTargetGroupedObservableCollection servers)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _featureConfig = featureConfig;
        _connectionFeatureConfig = connectionFeatureConfig;
        _locationNameTranslator = locationNameTranslator;
        _servers = servers;
        _analytics = analytics;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _preferredLocationSettings = preferredLocationSettings;
        _bestServerProvider = bestServerProvider;

        ConnectButtonClickedCommand = commandFactory.Create(nameof(ConnectButtonClickedCommand), ConnectClicked);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);
        // Runs without being awaited, so activation completes before the server lookup does; the
        // task is handed to SafeIgnore along with the logger.
        RefreshChosenServerData().SafeIgnore(_logger);
        _analytics.TabOrScreenShown("onboarding_connection_screen", AnalyticsScreenName);
    }

    private async Task ConnectClicked(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "secure_my_connection",
            AnalyticsScreenName), ct);

        // The 700 ms pause comes before navigation; if ct is cancelled, the delay throws and no
        // navigation is requested.
        await Task.Delay(TimeSpan.FromMilliseconds(700), ct);
        NavigateNextRequested?.Invoke(this, EventArgs.Empty);
        // Holds the command open until deactivation completes the source, and cancelling ct ends
        // this wait early.
        await _deactivateTaskCompletionSource.Task.WaitAsync(ct);
    }

    public async Task AfterAllStepsCompleted(CancellationToken ct)
    {
        // The request is not awaited, so this method completes immediately while the connect
        // request runs on.
        RequestConnect(ct).SafeIgnore(_logger);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        // TrySetResult is used because deactivation can happen more than once, while the source
        // can complete only once.
        _deactivateTaskCompletionSource.TrySetResult();
    }

    private async Task RequestConnect(CancellationToken ct)
    {
        var analyticsData = new ConnectAnalyticsData
        {
            Origin = ConnectOrigin.OnboardingLeap,
            AnalyticsSource = "onboarding_connection_block",
            CustomAnalyticName = "onboarding_connection_block"
        };

        UiConnectParameters connectionParameters;
        // When fastest is chosen, a quick connect goes straight to the server found during
        // activation, and the builder is skipped.
        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            connectionParameters = new UiConnectParameters
            {
                DirectServerToConnect = _fastestServer,
                ConnectionType = ConnectionType.Quick,
                AnalyticsData = analyticsData
            };

            _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectionParameters), ct);
            return;
        }

        var preferredLocationQuery = await _preferredLocationSettings.GetPreferredLocationQuery();
        // Example: a country query (not a dedicated IP) with
        // IsQuickConnectDependentOnPreferredLocation switched on gives a plain quick connect
        // without a direct server. A dedicated IP query with a UUID, or the flag switched off,
        // goes through the builder instead.
        if (!IsDedicatedServerQuery(preferredLocationQuery) && _featureConfig.CurrentValue.IsQuickConnectDependentOnPreferredLocation)
        {
            connectionParameters = new UiConnectParameters
            {
                ConnectionType = ConnectionType.Quick,
                AnalyticsData = analyticsData
            };
        }
        else
        {
            // Custom config override is turned off for this onboarding connect.
            connectionParameters = await _uiConnectionParametersBuilder.BuildFromPreferredLocationSettings(
                analyticsData,
                isCustomConfigOverrideAllowed: false);
        }

        _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectionParameters), ct);
    }

    private async Task RefreshChosenServerData()
    {
        VpnServerQuery chosenQuery = await _preferredLocationSettings.GetPreferredLocationQuery();

        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            _fastestServer = await _bestServerProvider.GetBestServer();
            // The flag is found by matching the country code against FlagType descriptions;
            // IsDedicatedServer is left untouched on this path.
            CountryFlag = _fastestServer.MetaData.CountryCode.GetValueFromDescription<FlagType>();
            CountryName = GetCountryDisplayName(_fastestServer.MetaData.CountryCode, _fastestServer.MetaData.CountryName);
            return;
        }

        IsDedicatedServer = IsDedicatedServerQuery(chosenQuery);

        // Without a country id, the name and flag keep whatever values they already had.
        int? chosenServerCountryId = chosenQuery.CountryId;
        if (chosenServerCountryId.HasValue)
        {
            // Searches only the Country entries of the grouped list; if there is no match, for
            // example because the list is still empty, both the name and the flag become null.
            var chosenCountry = _servers.Source
                .FirstOrDefault(x => x is Country c && c.CountryId == chosenServerCountryId.Value) as Country;

            CountryName = chosenCountry is null
                ? null
                : GetCountryDisplayName(chosenCountry.CountryCode, chosenCountry.Name);

            CountryFlag = chosenCountry?.CountryCode.GetValueFromDescription<FlagType>();
        }
    }

    private string GetCountryDisplayName(string countryCode, string countryName)
    {
        // Keep backend-provided display name behavior unless location name translations are enabled.
        if (!_connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
        {
            return countryName;
        }

        // The translation is looked up by country code, with the name from the backend passed
        // along with it.
        return _locationNameTranslator.Country(countryCode, countryName);
    }

    /// <summary>
    /// Both parts must hold: a query in the DedicatedIp group whose UUID is blank or whitespace
    /// does not count as a dedicated server.
    /// </summary>
    private static bool IsDedicatedServerQuery(VpnServerQuery query) =>
        query.ServerGroup == ServerGroup.DedicatedIp &&
        !string.IsNullOrWhiteSpace(query.DedicatedServerUuid);
}
