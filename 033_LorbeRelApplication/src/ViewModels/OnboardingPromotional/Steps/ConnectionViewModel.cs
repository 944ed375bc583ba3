/*
 * Runs the onboarding step where the user picks how to connect: the fastest server, a dedicated IP
 * server, a dedicated server, or a specific location chosen in a dialog. Activation first selects
 * and saves the fastest choice, then rebuilds the manual cards from the shared server collection
 * and the current user's dedicated servers. Server list and dedicated IP update events trigger the
 * same rebuild while onboarding is not completed. Each choice handler clears the other card
 * group's selection, publishes an analytics event, saves the choice to the preferred-location
 * settings and replaces a deferred analytics action, which runs only when the step is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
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
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Helpers;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Messages.DedicatedIp;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;

/// <summary>
/// Receives the three UI events below and also serves as the parent passed to the specific-location
/// dialog view model.
/// </summary>
public class ConnectionViewModel
    : Screen,
        ILeapOnboardingStep,
        IUiEventHandler<DedicatedIpUiUpdateRequested>,
        IUiEventHandler<DedicatedServerListUpdated>,
        IUiEventHandler<ServerListUpdated>
{
    /// <summary>
    /// Shared with the specific-location dialog; its first DedicatedIpGroup supplies the dedicated
    /// IP cards on each refresh.
    /// </summary>
    private readonly SearchConnectionTargetGroupedObservableCollection _servers;
    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IAppSettingsManager _appSettings;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IPreferredLocationAnalyticsContextSetter _contextSetter;
    private readonly IWindowManager _windowManager;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;
    private readonly ChooseSpecificLocationViewModel _chooseSpecificLocationViewModel;
    /// <summary>
    /// Deferred analytics action holding the context of the latest choice; choice handlers only
    /// swap it, and BeforeExit is the only place it runs, so the context reflects the final choice
    /// when the user leaves.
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
        ICurrentUser currentUser,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILocationNameTranslator locationNameTranslator,
        LocationNamesResource locationNamesResource,
        IServerDisplayNameFormatter serverDisplayNameFormatter,
        ILogger<ConnectionViewModel> logger)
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
        // The commands are created before the dialog view model and SpecificLocationCard because
        // the card takes OnSpecificServerClickCommand; moving these lines below would hand it a
        // null command.
        OnSpecificServerClickCommand = commandFactory.Create("OnSpecificServerClickCommand", OnSpecificServerCardClick);
        OnFastestServerClickCommand = commandFactory.Create("OnFastestServerClickCommand", ChooseFastestServerClicked);
        OnDedicatedIpServerSelectedCommand = commandFactory.Create<Server>("OnDedicatedIpServerSelectedCommand", ChooseDedicatedIpServer);
        OnDedicatedServerSelectedCommand = commandFactory.Create<DedicatedServer>("OnDedicatedServerSelectedCommand", ChooseDedicatedServer);
        _chooseSpecificLocationViewModel = new(this, _eventFacade, _preferredLocationSettings, _servers, _appSettings, locationNameTranslator, locationNamesResource, _connectionFeatureConfig, logger);
        SpecificLocationCard = new(OnSpecificServerClickCommand, "SpecificLocationCardOnboardingPromotional");
        // Starts with the fastest-server context so BeforeExit has something to report even if the
        // user never clicks a card.
        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(true, null, null, null);
    }

    public SpecificLocationCard SpecificLocationCard { get; }

    public int Position => 40;
    public string AnalyticsScreenName => "onboarding_connection_screen";

    public event EventHandler? NavigateNextRequested;
    public IAsyncRelayCommand OnSpecificServerClickCommand { get; }
    public IAsyncRelayCommand OnFastestServerClickCommand { get; }
    public IAsyncRelayCommand OnDedicatedIpServerSelectedCommand { get; }
    public IAsyncRelayCommand OnDedicatedServerSelectedCommand { get; }

    /// <summary>
    /// Holds only the fastest card, added in OnInitializeAsync; UISelectFastestServer relies on it
    /// being the first item here.
    /// </summary>
    public BindableCollection<ConnectionChoiceCardBase> SmartSelectionChoiceCards { get; } = new();
    /// <summary>
    /// Holds the dedicated IP cards, at most one dedicated server card, and the specific location
    /// card added last on each refresh.
    /// </summary>
    public BindableCollection<ConnectionChoiceCardBase> ManualSelectionChoiceCards { get; } = new();

    /// <summary>
    /// All three handlers act the same way: they rebuild the cards only while onboarding is not
    /// completed, and after that the events are ignored.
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
    /// Always returns true, so leaving this step is never blocked; it only reports the analytics
    /// context of the last choice.
    /// </summary>
    public Task<bool> BeforeExit(CancellationToken ct)
    {
        _analyticsContextSetter();

        return Task.FromResult(true);
    }

    public async Task ChooseFastestServerClicked(CancellationToken ct)
    {
        UISelectFastestServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Page, "fastest_server", AnalyticsScreenName), ct);
        await SaveFastestServerChoiceInSettings();
        // Overwrites any earlier manual choice, so picking fastest after a dedicated server
        // reports the fastest context on exit.
        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(true, null, null, null);
    }

    /// <summary>
    /// Caliburn runs OnInitializeAsync once per screen instance, so the fastest card is added a
    /// single time even if the step is activated again.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        SmartSelectionChoiceCards.Add(new FastestServerCard(OnFastestServerClickCommand, "FastestServerOnboardingPromotional"));

        await base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// Each activation resets the UI and the settings to the fastest choice before rebuilding the
    /// manual cards, so a selection from an earlier visit is not kept on screen.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        UISelectFastestServer();
        await SaveFastestServerChoiceInSettings();

        await RefreshLocationChoiceList();
        await base.OnActivateAsync(cancellationToken);

        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    /// <summary>
    /// Smart cards are deselected before the dialog opens. After the modal dialog closes, the
    /// analytics context changes only if the dialog reports a selected location; otherwise the
    /// previous action stays.
    /// </summary>
    private async Task OnSpecificServerCardClick(CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Page, "specific_location", AnalyticsScreenName), ct);

        await _windowManager.ShowDialogAsync(_chooseSpecificLocationViewModel);
        if (_chooseSpecificLocationViewModel.IsLocationSelected)
        {
            _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(
                false,
                ServerGroup.Country,
                _chooseSpecificLocationViewModel.SelectedCountryCode,
                _chooseSpecificLocationViewModel.SelectedCityName);
        }
    }

    /// <summary>
    /// A null server falls into the fastest branch of SaveChosenServerInSettings, so it saves the
    /// fastest flag while the analytics context is still reported as DedicatedIp with null codes.
    /// </summary>
    private async Task ChooseDedicatedIpServer(Server? serverToConnect, CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Page, "dedicated_ip", AnalyticsScreenName), ct);

        await SaveChosenServerInSettings(serverToConnect);
        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(false, ServerGroup.DedicatedIp, serverToConnect?.CountryCode, serverToConnect?.CityName);
    }

    private async Task ChooseDedicatedServer(DedicatedServer? serverToConnect, CancellationToken ct)
    {
        UiCleanupForSelectManualServer();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Page, "dedicated_server", AnalyticsScreenName), ct);

        await SaveChosenDedicatedServerInSettings(serverToConnect);
        _analyticsContextSetter = () => _contextSetter.SetAnalyticsContext(false, ServerGroup.DedicatedServer, serverToConnect?.Location?.Country.Code, serverToConnect?.Location?.Country.City.Name);
    }

    /// <summary>
    /// Does nothing once onboarding is completed or when no server is given. It saves a query for
    /// the Nlx protocol in the DedicatedServer group, keyed by the server's Uuid, then clears the
    /// fastest flag in a separate call.
    /// </summary>
    private async Task SaveChosenDedicatedServerInSettings(DedicatedServer? serverToConnect)
    {
        if (_appSettings.Get().OnboardingCompleted || serverToConnect == null)
        {
            return;
        }

        await _preferredLocationSettings.SetPreferredLocationQuery(
            new VpnServerQuery(
                LorbeRel.Core.Models.Vpn.VpnProtocol.Nlx,
                ServerGroup.DedicatedServer,
                serverToConnect.Location?.Country.Id,
                serverToConnect.Location?.Country.City.Id,
                null,
                false,
                serverToConnect.Uuid));
        await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(false);
    }

    /// <summary>
    /// Fastest is expressed as "no specific server", which sets only the fastest flag.
    /// </summary>
    private Task SaveFastestServerChoiceInSettings()
    {
        return SaveChosenServerInSettings(null);
    }

    /// <summary>
    /// For a concrete server, the group is the first entry of its Types, or Country when Types is
    /// null or empty, and the country, city and server IDs come from its description.
    /// </summary>
    private async Task SaveChosenServerInSettings(Server? serverToConnect)
    {
        if (_appSettings.Get().OnboardingCompleted)
        {
            return;
        }

        if (serverToConnect == null)
        {
            await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(true);
        }
        else
        {
            await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
                serverToConnect?.Types?.FirstOrDefault() ?? ServerGroup.Country,
                serverToConnect?.Description?.MetaData.CountryId,
                serverToConnect?.Description?.MetaData.CityId,
                serverToConnect?.Description?.ServerConnectRelatedInfo.Id);
        }
    }

    /// <summary>
    /// Reads the saved query before the collections are rebuilt; it is used after the rebuild to
    /// decide whether any manual card still matches.
    /// </summary>
    private async Task RefreshLocationChoiceList()
    {
        var chosenServer = await _preferredLocationSettings.GetPreferredLocationQuery();
        // Each entry of the first DedicatedIpGroup is cast to DedicatedIpServer to build one card.
        // With no such group the result is an empty array, not null.
        var dedicatedIpServerCards = _servers
                .FirstOrDefault(x => x is DedicatedIpGroup)?
                .Select(server => new DedicatedIpServerCard(OnDedicatedIpServerSelectedCommand, "DedicatedIpServerOnboardingPromotional", ((DedicatedIpServer)server).Server, DedicatedIpCountryDisplayName(((DedicatedIpServer)server).Server)))
                .ToArray()
            ?? [];

        // This is an empty array when the feature flag is off. Otherwise a null server list is
        // treated as empty, and only the first connectable server gets a card, so there is at most
        // one.
        var dedicatedServerCards = !_connectionFeatureConfig.CurrentValue.AreDedicatedServersEnabled
            ? []
            : (_currentUser.DedicatedServers ?? [])
            .Where(x => x.IsConnectableServer)
            .Take(1)
            .Select(server => new DedicatedServerCard(OnDedicatedServerSelectedCommand, "DedicatedServerOnboardingPromotional", server, DedicatedServerCityDisplayName(server), _serverDisplayNameFormatter.Format(ServerDescriptionMapper.MapToServerDescription(server))))
            .ToArray();

        // Dedicated IP cards come before the dedicated server card in the manual list.
        IReadOnlyCollection<ConnectionChoiceCardBase> locationChoices = [.. dedicatedIpServerCards, .. dedicatedServerCards];

        // Cards are matched by GetChoiceCardKey; the specific location card is appended
        // afterwards, so it sits after the location cards.
        ManualSelectionChoiceCards.DeltaUpdate(locationChoices, GetChoiceCardKey);
        ManualSelectionChoiceCards.Add(SpecificLocationCard);

        // Only dedicated IP and dedicated server cards can match the saved query. Example: a saved
        // dedicated server Uuid whose server is no longer connectable produces no card, so the
        // step falls back to fastest and saves it. A match does not set the card's IsSelected
        // here.
        if (!ManualSelectionChoiceCards.Any(x => IsLocationChoiceSelected(x, chosenServer)))
        {
            UISelectFastestServer();
            await SaveFastestServerChoiceInSettings();
        }
    }

    /// <summary>
    /// Uses the raw country name when translation is off. Otherwise the translator gets both the
    /// code and the name.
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
    /// Same switch as for countries, using the city identifier and name from the server's location.
    /// </summary>
    private string DedicatedServerCityDisplayName(DedicatedServer server)
    {
        var city = server.Location.Country.City;
        return _connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled
            ? _locationNameTranslator.City(city.Identifier, city.Name)
            : city.Name;
    }

    /// <summary>
    /// Dedicated server cards are keyed by Uuid. Other cards use their chosen server, or a newly
    /// created Server when they have none.
    /// </summary>
    private static object GetChoiceCardKey(ConnectionChoiceCardBase card)
    {
        if (card is DedicatedServerCard dedicatedServerCard)
        {
            return dedicatedServerCard.ChosenServer.Uuid;
        }

        return card.ChosenServer ?? new Server();
    }

    /// <summary>
    /// A dedicated IP card matches when its server connect Id equals the query's SpecificServerID.
    /// A dedicated server card matches when its Uuid equals DedicatedServerUuid.
    /// </summary>
    private bool IsLocationChoiceSelected(object x, VpnServerQuery chosenServerQuery)
    {
        if (x is DedicatedIpServerCard dedicatedIpServerCard && dedicatedIpServerCard.ChosenServer?.Description?.ServerConnectRelatedInfo.Id == chosenServerQuery.SpecificServerID)
        {
            return true;
        }

        return x is DedicatedServerCard dedicatedServerCard && dedicatedServerCard.ChosenServer.Uuid == chosenServerQuery.DedicatedServerUuid;
    }

    /// <summary>
    /// Selects the first smart card if there is one, then deselects every manual card.
    /// </summary>
    private void UISelectFastestServer()
    {
        var smartCard = SmartSelectionChoiceCards.FirstOrDefault();
        if (smartCard != null)
        {
            smartCard.IsSelected = true;
        }

        UiCleanupForSelectFastestServer();
    }

    private void UiCleanupForSelectFastestServer()
    {
        ManualSelectionChoiceCards.ForEach(x => x.IsSelected = false);
    }

    /// <summary>
    /// Only clears the smart cards; the manual card's own selection is left as it is.
    /// </summary>
    private void UiCleanupForSelectManualServer()
    {
        SmartSelectionChoiceCards.ForEach(x => x.IsSelected = false);
    }
}
