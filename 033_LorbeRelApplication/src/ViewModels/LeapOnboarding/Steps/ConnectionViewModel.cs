/*
 * Runs the onboarding step where the user picks how to connect: the fastest server, a dedicated
 * IP, a dedicated server, or a specific location chosen in a dialog. Choices appear as cards in
 * two bindable collections. Picking a card clears the selection in the other collection. Unless
 * onboarding is already completed, the pick is also saved as the preferred location. Server list
 * events rebuild the manual cards and fall back to the fastest server when the saved choice no
 * longer matches any card. Each choice replaces a deferred analytics action, which BeforeExit
 * invokes when the step is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using LorbeRel.Core.Messages.DedicatedIp;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

/// <summary>
/// Implements three UI event handlers, and each one routes to RefreshLocationChoiceList only while
/// onboarding is not completed.
/// </summary>
public class ConnectionViewModel : Screen,
    ILeapOnboardingStep,
    IUiEventHandler<DedicatedIpUiUpdateRequested>,
    IUiEventHandler<DedicatedServerListUpdated>,
    IUiEventHandler<ServerListUpdated>
{
    /// <summary>
    /// Holds only the fastest server card, added in OnInitializeAsync; UISelectFastestServer relies
    /// on it being the first item.
    /// </summary>
    public BindableCollection<ConnectionChoiceCardBase> SmartSelectionChoiceCards { get; } = new();
    /// <summary>
    /// Rebuilt by RefreshLocationChoiceList: dedicated IP cards, then at most one dedicated server
    /// card, then SpecificLocationCard appended at the end.
    /// </summary>
    public BindableCollection<ConnectionChoiceCardBase> ManualSelectionChoiceCards { get; } = new();

    public SpecificLocationCard SpecificLocationCard { get; }

    public int Position => 40;

    public string AnalyticsScreenName => "onboarding_connection_screen";

    public event EventHandler? NavigateNextRequested;

    public IAsyncRelayCommand OnSpecificServerClickCommand { get; }

    public IAsyncRelayCommand OnFastestServerClickCommand { get; }

    public IAsyncRelayCommand OnDedicatedIpServerSelectedCommand { get; }

    public IAsyncRelayCommand OnDedicatedServerSelectedCommand { get; }

    private readonly SearchConnectionTargetGroupedObservableCollection _servers;

    private readonly IEventFacade _eventFacade;

    private readonly IBridaLiaAnalytics _analytics;

    private readonly IAppSettingsManager _appSettings;

    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;

    private readonly IPreferredLocationAnalyticsContextSetter _contextSetter;

    private readonly IWindowManager _windowManager;

    private readonly BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser _currentUser;

    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    private readonly ILocationNameTranslator _locationNameTranslator;

    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;

    private readonly ChooseSpecificLocationViewModel _chooseSpecificLocationViewModel;

    /// <summary>
    /// Deferred analytics action that each choice overwrites, so BeforeExit reports only the most
    /// recent choice; it is not invoked when a choice is made.
    /// </summary>
    private Action _analyticsContextSetter;

    public ConnectionViewModel(
        SearchConnectionTargetGroupedObservableCollection servers,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics,
        IAppSettingsManager appSettings,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IPreferredLocationAnalyticsContextSetter contextSetter,
        IWindowManager windowManager,
        BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser currentUser,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILocationNameTranslator locationNameTranslator,
        LocationNamesResource locationNamesResource,
        IServerDisplayNameFormatter serverDisplayNameFormatter,
        ILogger<ConnectionViewModel> logger
    )
    {
        _servers = servers;
        _eventFacade = eventFacade;
        _analytics = analytics;
        _appSettings = appSettings;
        _preferredLocationSettings = preferredLocationSettings;
        _contextSetter = contextSetter;
        _windowManager = windowManager;
        _currentUser = currentUser;
        _connectionFeatureConfig = connectionFeatureConfig;
        _locationNameTranslator = locationNameTranslator;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;

        OnSpecificServerClickCommand =
            commandFactory.Create("OnSpecificServerClickCommand", OnSpecificServerCardClick);
        OnFastestServerClickCommand =
            commandFactory.Create("OnFastestServerClickCommand", ChooseFastestServerClicked);
        OnDedicatedIpServerSelectedCommand =
            commandFactory.Create<Server>("OnDedicatedIpServerSelectedCommand", ChooseDedicatedIpServer);
        OnDedicatedServerSelectedCommand = commandFactory.Create<DedicatedServer>(
            "OnDedicatedServerSelectedCommand",
            ChooseDedicatedServer
        );

        // Created once and reused for every opening of the dialog, so its IsLocationSelected,
        // SelectedCountryCode and SelectedCityName carry over between openings and are read after
        // the dialog closes.
        _chooseSpecificLocationViewModel = new ChooseSpecificLocationViewModel(
            this,
            _eventFacade,
            _preferredLocationSettings,
            _servers,
            _appSettings,
            locationNameTranslator,
            locationNamesResource,
            _connectionFeatureConfig,
            logger
        );
        SpecificLocationCard =
            new SpecificLocationCard(OnSpecificServerClickCommand, "SpecificLocationCardLeapOnboarding");

        // Default context is "fastest" with no group, country or city, so leaving the step without
        // any choice reports the fastest option.
        _analyticsContextSetter =
            () => _contextSetter.SetAnalyticsContext(true, serverGroup: null, countryCode: null, cityName: null);
    }

    /// <summary>
    /// After onboarding completes, list updates are ignored and the cards keep their last state.
    /// </summary>
    public async Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken ct)
    {
        if (!_appSettings.Get().OnboardingCompleted)
        {
            await RefreshLocationChoiceList();
        }
    }

    public async Task Handle(DedicatedServerListUpdated notification, CancellationToken ct)
    {
        if (!_appSettings.Get().OnboardingCompleted)
        {
            await RefreshLocationChoiceList();
        }
    }

    public async Task Handle(ServerListUpdated notification, CancellationToken ct)
    {
        if (!_appSettings.Get().OnboardingCompleted)
        {
            await RefreshLocationChoiceList();
        }
    }

    /// <summary>
    /// Applies the analytics context recorded by the last choice and always allows the step to be
    /// left.
    /// </summary>
    public Task<bool> BeforeExit(CancellationToken ct)
    {
        _analyticsContextSetter();
        return Task.FromResult(true);
    }

    /// <summary>
    /// The UI selection happens before the awaited save, and the analytics event is published
    /// without being awaited, so neither the save nor the event delays the visual change.
    /// </summary>
    public async Task ChooseFastestServerClicked(CancellationToken ct)
    {
        UISelectFastestServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "fastest_server", AnalyticsScreenName), ct);
        await SaveFastestServerChoiceInSettings();

        _analyticsContextSetter =
            () => _contextSetter.SetAnalyticsContext(true, serverGroup: null, countryCode: null, cityName: null);
    }

    /// <summary>
    /// Runs before the first activation, so the fastest card exists by the time OnActivateAsync
    /// selects it.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        SmartSelectionChoiceCards.Add(
            new FastestServerCard(
                OnFastestServerClickCommand,
                "FastestServerLeapOnboarding"
            )
        );

        await base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Every activation resets the selection and the saved choice to the fastest server before
        // the manual cards are rebuilt from the server list.
        UISelectFastestServer();
        await SaveFastestServerChoiceInSettings();
        await RefreshLocationChoiceList();
        await base.OnActivateAsync(cancellationToken);
        // Screen-shown analytics is sent only after the cards are refreshed and the base
        // activation has finished.
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    /// <summary>
    /// Clears the fastest selection before the dialog opens; this method itself writes no settings,
    /// because the dialog was given the preferred location settings.
    /// </summary>
    private async Task OnSpecificServerCardClick(CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "specific_location", AnalyticsScreenName), ct);
        // Awaits until the dialog closes; if no location was confirmed, the previous analytics
        // action stays in place.
        await _windowManager.ShowDialogAsync(_chooseSpecificLocationViewModel);
        if (_chooseSpecificLocationViewModel.IsLocationSelected)
        {
            _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(
                false,
                ServerGroup.Country,
                _chooseSpecificLocationViewModel.SelectedCountryCode,
                _chooseSpecificLocationViewModel.SelectedCityName
            );
        }
    }

    /// <summary>
    /// A null server reaches SaveChosenServerInSettings as null and is stored as the fastest
    /// choice, while the analytics context still records the DedicatedIP group with null country
    /// and city.
    /// </summary>
    private async Task ChooseDedicatedIpServer(Server serverToConnect, CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "dedicated_ip", AnalyticsScreenName), ct);

        await SaveChosenServerInSettings(serverToConnect);

        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(
            false,
            ServerGroup.DedicatedIP,
            serverToConnect?.CountryCode,
            serverToConnect?.CityName
        );
    }

    /// <summary>
    /// Unlike the dedicated IP path, a null server here writes nothing to settings, but the
    /// analytics action is still replaced.
    /// </summary>
    private async Task ChooseDedicatedServer(DedicatedServer serverToConnect, CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "dedicated_server", AnalyticsScreenName), ct);

        await SaveChosenDedicatedServerInSettings(serverToConnect);

        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(
            false,
            ServerGroup.DServerCountry,
            serverToConnect?.Location?.Country.Code,
            serverToConnect?.Location?.Country.City.Name
        );
    }

    /// <summary>
    /// Writes the query first and clears the fastest flag second; both steps are skipped after
    /// onboarding or for a null server.
    /// </summary>
    private async Task SaveChosenDedicatedServerInSettings(DedicatedServer serverToConnect)
    {
        if (_appSettings.Get().OnboardingCompleted || serverToConnect == null)
        {
            return;
        }

        // The query carries the dedicated server's Uuid along with its country and city ids, which
        // IsLocationChoiceSelected later compares as DedicatedServerUuid.
        await _preferredLocationSettings.SetPreferredLocationQuery(
            new VpnServerQuery(
                VpnProtocol.SmartServer,
                ServerGroup.DServerCountry,
                serverToConnect.Location?.Country.Id,
                serverToConnect.Location?.Country.City.Id,
                null,
                false,
                serverToConnect.Uuid
            )
        );

        await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(fastest: false);
    }

    /// <summary>
    /// The fastest choice is expressed as a null server, which SaveChosenServerInSettings turns
    /// into the fastest flag.
    /// </summary>
    private Task SaveFastestServerChoiceInSettings()
    {
        return SaveChosenServerInSettings(null);
    }

    /// <summary>
    /// A null server sets only the fastest flag; otherwise the first server type and the country,
    /// city and server ids from Description are stored, and the fastest flag is disabled in the
    /// same call.
    /// </summary>
    private async Task SaveChosenServerInSettings(Server serverToConnect)
    {
        if (_appSettings.Get().OnboardingCompleted)
        {
            return;
        }

        if (serverToConnect == null)
        {
            await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(fastest: true);
        }
        else
        {
            await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
                serverToConnect.Types.FirstOrDefault(),
                serverToConnect.Description?.MetaData.CountryId,
                serverToConnect.Description?.MetaData.CityId,
                serverToConnect.Description?.ServerConnectRelatedInfo.Id
            );
        }
    }

    /// <summary>
    /// Reads the saved query before the cards are rebuilt; the check at the end compares the new
    /// cards against it.
    /// </summary>
    private async Task RefreshLocationChoiceList()
    {
        var serverToConnect = await _preferredLocationSettings.GetPreferredLocationQuery();

        // Builds one card per item of the first DedicatedIpGroup in the server collection, casting
        // each item to DedicatedIpServer; with no such group, the result is an empty array.
        var serverIpCards = (_servers.FirstOrDefault(x => x is DedicatedIpGroup)?.Select(server =>
            new DedicatedIpServerCard(
                OnDedicatedIpServerSelectedCommand,
                "DedicatedIpServerLeapOnboarding",
                ((DedicatedIpServer)server).Server,
                DedicatedIpCountryDisplayName(((DedicatedIpServer)server).Server)
            )
        ) ?? Array.Empty<DedicatedIpServerCard>()).ToArray();

        // Empty when the feature flag is off or the user's list is null; otherwise only the first
        // connectable dedicated server gets a card.
        var dedicatedServerCards = !_connectionFeatureConfig.CurrentValue.AreDedicatedServersEnabled
            ? []
            : _currentUser.DedicatedServers
                ?.Where(x => x.IsConnectableServer)
                .Take(1)
                .Select(server =>
                    new DedicatedServerCard(
                        OnDedicatedServerSelectedCommand,
                        "DedicatedServerLeapOnboarding",
                        server,
                        DedicatedServerCityDisplayName(server),
                        _serverDisplayNameFormatter.Format(ServerDescriptionMapper.MapToServerDescription(server))
                    )
                ).ToArray()
            ?? [];

        // Dedicated IP cards come before the dedicated server card in the manual list.
        List<ConnectionChoiceCardBase> locationChoices = [
            .. serverIpCards,
            .. dedicatedServerCards,
        ];

        // Reconciles the visible cards against the new list, matching cards by the key from
        // GetChoiceCardKey.
        ManualSelectionChoiceCards.DeltaUpdate(
            locationChoices,
            GetChoiceCardKey
        );
        // SpecificLocationCard is not part of locationChoices and is added after the
        // reconciliation.
        ManualSelectionChoiceCards.Add(SpecificLocationCard);

        // uncheck manually chosen server(s)
        if (!ManualSelectionChoiceCards.Any(x => IsLocationChoiceSelected(x, serverToConnect))
            && !(SpecificLocationCard.IsSelected && _chooseSpecificLocationViewModel.IsLocationSelected))
        {
            UISelectFastestServer();
            await SaveFastestServerChoiceInSettings();
        }
    }

    /// <summary>
    /// Uses the raw country name unless translations are enabled, and passes that name to the
    /// translator along with the code.
    /// </summary>
    private string DedicatedIpCountryDisplayName(Server server)
    {
        if (!_connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
        {
            return server.CountryName;
        }

        return _locationNameTranslator.Country(server.CountryCode, server.CountryName);
    }

    /// <summary>
    /// Same flag as for countries, with the city identifier passed to the translator instead of a
    /// code.
    /// </summary>
    private string DedicatedServerCityDisplayName(DedicatedServer server)
    {
        var city = server.Location.Country.City;
        if (!_connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
        {
            return city.Name;
        }

        return _locationNameTranslator.City(city.Identifier, city.Name);
    }

    /// <summary>
    /// Dedicated server cards are keyed by Uuid and other cards by their chosen server; a card
    /// without a server gets a new Server instance as its key.
    /// </summary>
    private static object GetChoiceCardKey(ConnectionChoiceCardBase card)
    {
        return card is DedicatedServerCard dedicatedServerCard
            ? dedicatedServerCard.ChosenServer.Uuid
            : card.ChosenServer ?? new Server();
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this matches either a dedicated IP card whose server
    /// id equals SpecificServerID or a dedicated server card whose Uuid equals DedicatedServerUuid.
    /// It compares ids only and never reads IsSelected, and SpecificLocationCard never matches.
    /// </summary>
    private bool IsLocationChoiceSelected(object x, VpnServerQuery chosenServerQuery)
    {
        return x is DedicatedIpServerCard dedicatedIpServerCard
            && dedicatedIpServerCard.ChosenServer?.Description?.ServerConnectRelatedInfo.Id == chosenServerQuery.SpecificServerID
                || x is DedicatedServerCard dedicatedServerCard && dedicatedServerCard.ChosenServer.Uuid == chosenServerQuery.DedicatedServerUuid;
    }

    /// <summary>
    /// If called before OnInitializeAsync adds the card, no card is selected, but the manual cards
    /// are still cleared.
    /// </summary>
    private void UISelectFastestServer()
    {
        var fastestServerCard = SmartSelectionChoiceCards.FirstOrDefault();
        if (fastestServerCard is not null)
        {
            fastestServerCard.IsSelected = true;
        }

        UiCleanupForSelectFastestServer();
    }

    private void UiCleanupForSelectFastestServer()
    {
        // uncheck other manually chosen server
        ManualSelectionChoiceCards.ForEach(x => x.IsSelected = false);
    }

    /// <summary>
    /// Clears only the smart selection; nothing here marks the chosen manual card as selected.
    /// </summary>
    private void UiCleanupForSelectManualServer()
    {
        SmartSelectionChoiceCards.ForEach(x => x.IsSelected = false);
    }
}
