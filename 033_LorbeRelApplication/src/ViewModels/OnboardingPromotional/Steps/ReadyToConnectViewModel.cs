/*
 * Final onboarding step that shows which location the user will connect to and, once the whole
 * onboarding flow is done, publishes a connection request. On activation it reads the preferred
 * location settings in the background. If "fastest" is chosen, it asks the best server provider
 * and keeps that server; otherwise it looks the chosen country up in the server collection. The
 * connect command logs analytics, waits briefly, raises NavigateNextRequested and then waits for
 * deactivation. AfterAllStepsCompleted later builds connect parameters and publishes
 * LegacyConnectionRequested; its fastest path uses the server stored by the activation refresh.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.FeatureConfig;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;

/// <inheritdoc cref="Screen"/>
public class ReadyToConnectViewModel : Screen, ILeapOnboardingStep
{
    /// <summary>
    /// Completed by OnDeactivateAsync and awaited by ConnectClicked, so the connect command stays
    /// busy until the step is deactivated. It is created once and never reset, so once it has
    /// completed, any later await returns at once.
    /// </summary>
    private readonly TaskCompletionSource _deactivateTaskCompletionSource = new();
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IUiConnectionParametersBuilder _uiConnectionParametersBuilder;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IBestServerProvider _bestServerProvider;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<ReadyToConnectViewModel> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly SearchConnectionTargetGroupedObservableCollection _servers;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILocationNameTranslator _locationNameTranslator;
    /// <summary>
    /// Assigned only in the "fastest" branch of RefreshChosenServerData, and passed by
    /// RequestConnect as the direct server for a quickconnect.
    /// </summary>
    private ServerDescription? _fastestServer;
    private FlagType? _countryFlag;
    private string? _countryName;
    private bool _isDedicatedServer;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReadyToConnectViewModel"/> class.
    /// </summary>
    /// <param name="eventFacade">Instance of <see cref="IEventFacade"/>.</param>
    /// <param name="commandFactory">Instance of <see cref="ICommandFactory"/>.</param>
    /// <param name="analytics">Instance of <see cref="IBridaLiaAnalytics"/>.</param>
    /// <param name="uiConnectionParametersBuilder">Instance of <see cref="IUiConnectionParametersBuilder"/>.</param>
    /// <param name="preferredLocationSettings">Instance of <see cref="IPreferredLocationPersistedSettings"/>.</param>
    /// <param name="bestServerProvider">Instance of <see cref="IBestServerProvider"/>.</param>
    /// <param name="logger">Instance of <see cref="ILogger"/>.</param>
    /// <param name="featureConfig">Instance of <see cref="LorbeRelFeatureConfig"/>.</param>
    /// <param name="servers">Instance of <see cref="SearchConnectionTargetGroupedObservableCollection"/>.</param>
    /// <param name="connectionFeatureConfig">Instance of <see cref="ConnectionFeatureConfig"/>.</param>
    /// <param name="locationNameTranslator">Instance of <see cref="ILocationNameTranslator"/>.</param>
    public ReadyToConnectViewModel(
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics,
        IUiConnectionParametersBuilder uiConnectionParametersBuilder,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IBestServerProvider bestServerProvider,
        ILogger<ReadyToConnectViewModel> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        SearchConnectionTargetGroupedObservableCollection servers,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILocationNameTranslator locationNameTranslator)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _featureConfig = featureConfig;
        _servers = servers;
        _connectionFeatureConfig = connectionFeatureConfig;
        _locationNameTranslator = locationNameTranslator;
        _analytics = analytics;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _preferredLocationSettings = preferredLocationSettings;
        _bestServerProvider = bestServerProvider;
        // The factory wraps ConnectClicked, which receives the command's cancellation token.
        ConnectButtonClickedCommand = commandFactory.Create("ConnectButtonClickedCommand", ConnectClicked);
    }

    /// <inheritdoc/>
    public event EventHandler? NavigateNextRequested;

    /// <summary>
    /// Completes view model initialization and update fastest server.
    /// </summary>
    /// <param name="ct"> Instance of <see cref="CancellationToken"/>.</param>
    /// <returns>A task that completes view model initialization.</returns>
    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);

        // Not awaited: it is handed to SafeIgnore with the logger, so activation and the screen
        // analytics call do not wait for the settings reads or the best-server lookup. The country
        // fields fill in later through change notifications.
        RefreshChosenServerData().SafeIgnore(_logger);

        _analytics.TabOrScreenShown("onboarding_connection_screen", AnalyticsScreenName);
    }

    /// <summary>
    /// Gets the command executed when user wants to connect.
    /// </summary>
    public IAsyncRelayCommand ConnectButtonClickedCommand { get; }

    /// <inheritdoc/>
    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems =>
        LeapOnboardingGenericComponentsVisibility.None;

    /// <inheritdoc/>
    public bool IsProgressible => false;

    /// <inheritdoc/>
    public int Position => 50;

    /// <inheritdoc/>
    public string AnalyticsScreenName => "onboarding_connection_block";

    /// <inheritdoc/>
    public string BackgroundLightImageSource => "pack://application:,,,/Views/LeapOnboarding/Assets/PromotionalOnboarding/PromotionalOnboardingBG_Connect_light.png";

    /// <inheritdoc/>
    public string BackgroundDarkImageSource => "pack://application:,,,/Views/LeapOnboarding/Assets/PromotionalOnboarding/PromotionalOnboardingBG_Connect_dark.png";

    /// <summary>
    /// Gets or sets the flag of the chosen server's country.
    /// </summary>
    public FlagType? CountryFlag
    {
        get => _countryFlag;
        set
        {
            // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
            // setting null over null, or the same flag again, raises no notification.
            if (Nullable.Equals(_countryFlag, value))
            {
                return;
            }

            _countryFlag = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets the name of the chosen server's country.
    /// </summary>
    public string? CountryName
    {
        get => _countryName;
        set
        {
            // The ordinal comparison is case-sensitive, so a name that differs only in letter case
            // still counts as a change and raises a notification.
            if (string.Equals(_countryName, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryName = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets a value indicating whether chosen location is dedicated server.
    /// </summary>
    public bool IsDedicatedServer
    {
        get => _isDedicatedServer;
        set
        {
            if (_isDedicatedServer == value)
            {
                return;
            }

            _isDedicatedServer = value;
            NotifyOfPropertyChange();
        }
    }

    private async Task RefreshChosenServerData()
    {
        // The query is read before the branch even though only the non-fastest path below uses it.
        var preferredLocationQuery = await _preferredLocationSettings.GetPreferredLocationQuery();

        var shouldDisplayFastestServer = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();

        // This branch returns early, so IsDedicatedServer keeps whatever value it had before and
        // is not reset here.
        if (shouldDisplayFastestServer)
        {
            _fastestServer = await _bestServerProvider.GetBestServer();
            // The country code is turned into a FlagType by matching it against the enum's
            // descriptions through GetValueFromDescription.
            CountryFlag = _fastestServer.MetaData.CountryCode.GetValueFromDescription<FlagType>();
            CountryName = GetCountryDisplayName(_fastestServer.MetaData.CountryCode, _fastestServer.MetaData.CountryName);
            return;
        }

        // Set before the country lookup, so a dedicated query with no CountryId still updates this
        // flag while the name and flag keep their old values.
        IsDedicatedServer = IsDedicatedServerQuery(preferredLocationQuery);

        var chosenServerCountryId = preferredLocationQuery.CountryId;
        if (chosenServerCountryId.HasValue)
        {
            // Source can hold items that are not Country; only a Country whose CountryId matches
            // is taken. With no match, both name and flag are set to null.
            var country = _servers.Source.FirstOrDefault(x => x is Country candidate && candidate.CountryId == chosenServerCountryId) as Country;
            CountryName = country is null ? null : GetCountryDisplayName(country.CountryCode, country.Name);
            CountryFlag = country?.CountryCode.GetValueFromDescription<FlagType>();
        }
    }

    private async Task ConnectClicked(CancellationToken ct)
    {
        // Fire-and-forget publish, so sending the analytics event does not delay the navigation
        // that follows.
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Button,
            "secure_my_connection",
            AnalyticsScreenName), ct);

        // Cancelling during this 0.7 second pause makes Task.Delay throw, so NavigateNextRequested
        // is not raised.
        await Task.Delay(TimeSpan.FromSeconds(0.7), ct);
        NavigateNextRequested?.Invoke(this, EventArgs.Empty);
        // WaitAsync(ct) lets cancellation end the wait even if deactivation never happens; without
        // it the command could stay running for as long as the step stays active.
        await _deactivateTaskCompletionSource.Task.WaitAsync(ct);
    }

    /// <inheritdoc/>
    public async Task AfterAllStepsCompleted(CancellationToken ct)
    {
        // Started and not awaited. The method has no await of its own, so it completes at once
        // while the connect request runs on its own under SafeIgnore.
        RequestConnect(ct).SafeIgnore(_logger);
    }

    /// <inheritdoc/>
    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        // TrySetResult rather than SetResult, because the completion source is never reset and a
        // second deactivation must not throw.
        _deactivateTaskCompletionSource.TrySetResult();
    }

    private async Task RequestConnect(CancellationToken ct)
    {
        var analyticsData = new ConnectAnalyticsData
        {
            Origin = ConnectOrigin.OnboardingPromotional,
            AnalyticsSource = "onboarding_connection_block",
            CustomAnalyticName = "onboarding_connection_block",
        };

        UiConnectParameters uiConnectParameters;

        // The fastest setting is read again at connect time instead of reusing the value read on
        // activation.
        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            uiConnectParameters = new UiConnectParameters
            {
                DirectServerToConnect = _fastestServer,
                ConnectionType = ConnectionType.Quickconnect,
                AnalyticsData = analyticsData,
            };
            _eventFacade.PublishAndForget(new LegacyConnectionRequested(uiConnectParameters), ct);
            return;
        }

        var preferredLocationQuery = await _preferredLocationSettings.GetPreferredLocationQuery();
        // Example: a query with ServerGroup DedicatedIp and a non-blank DedicatedServerUuid always
        // goes to the builder. Any other query gives a plain quickconnect with no direct server,
        // but only while IsQuickConnectDependentOnPreferredLocation is on; otherwise it also goes
        // to the builder.
        if (!IsDedicatedServerQuery(preferredLocationQuery) && _featureConfig.CurrentValue.IsQuickConnectDependentOnPreferredLocation)
        {
            uiConnectParameters = new UiConnectParameters
            {
                ConnectionType = ConnectionType.Quickconnect,
                AnalyticsData = analyticsData,
            };
        }
        else
        {
            uiConnectParameters = await _uiConnectionParametersBuilder.BuildFromPreferredLocationSettings(analyticsData);
        }

        _eventFacade.PublishAndForget(new LegacyConnectionRequested(uiConnectParameters), ct);
    }

    private string? GetCountryDisplayName(string countryCode, string? countryName)
    {
        // With translations off, the name passed in is returned unchanged, including null.
        if (!_connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
        {
            return countryName;
        }

        return _locationNameTranslator.Country(countryCode, countryName);
    }

    private static bool IsDedicatedServerQuery(VpnServerQuery query)
    {
        // Both conditions must hold: a DedicatedIp group with an empty or whitespace-only
        // DedicatedServerUuid does not count as dedicated.
        return query.ServerGroup == ServerGroup.DedicatedIp
            && !string.IsNullOrWhiteSpace(query.DedicatedServerUuid);
    }
}
