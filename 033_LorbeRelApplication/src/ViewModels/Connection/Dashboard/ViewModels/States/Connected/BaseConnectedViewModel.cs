/*
 * Backs the dashboard card shown while the VPN is connected: it holds the location and
 * auto-connect values that callers set through the chainable With methods, exposes eight async
 * commands built by the command factory, and turns user actions into analytics events, settings
 * writes and requests published through the event facade or messaging bus. OnActivateAsync must
 * run before the pause and details values reflect stored settings, because both fields start at
 * their defaults. Pause stores its running task in _pauseTask, which CanPause reads. Subclasses
 * add their own display data and may override ShowsEducationalMessage to change how Disconnect
 * behaves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Application.UIServices.ConnectionRating;
using LorbeRel.Application.UIServices.EducationalMessage;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers;
using LorbeRel.Application.ViewModels.Connection.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;

public abstract class BaseConnectedViewModel : Screen, IDisposable
{
    private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
    private readonly IConnectionPauseTimerService _connectionPauseTimerService;
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IAutoConnectSettingManager _autoConnectSettingManager;
    private readonly IConnectionDetailsConfigStore _connectionDetailsConfigStore;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<BaseConnectedViewModel> _logger;
    private readonly IMessagingBus _messagingBus;
    private readonly IConnectionRatingService _connectionRatingService;
    private readonly IEducationalMessageService _educationalMessageService;
    private readonly INavigator _navigator;
    /// <summary>
    /// Holds the latest pause operation; it starts as a completed task so CanPause is true before
    /// any pause has been requested.
    /// </summary>
    private Task _pauseTask = Task.CompletedTask;

    private string _cityName = string.Empty;
    private string _countryName = string.Empty;
    private string _countryCode = string.Empty;
    private bool _isAutoConnect;

    /// <summary>
    /// Fixed list of five default-pause choices offered to the user, each pairing a value with a
    /// translation key and a string identifier.
    /// </summary>
    public IReadOnlyList<PauseOption> PauseOptions { get; } =
    [
        new PauseOption(5, TranslationKeys.DefaultPauseFiveMin, "DefaultPause5_Chip"),
        new PauseOption(15, TranslationKeys.DefaultPauseFifteenMin, "DefaultPause15_Chip"),
        new PauseOption(30, TranslationKeys.DefaultPauseThirtyMin, "DefaultPause30_Chip"),
        new PauseOption(60, TranslationKeys.DefaultPauseSixtyMin, "DefaultPause60_Chip"),
        new PauseOption(1440, TranslationKeys.DefaultPauseDay, "DefaultPause24h_Chip")
    ];

    protected BaseConnectedViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        INavigator navigator,
        IBridaLiaUiEvents appUiEvents,
        IAppSettingsManager appSettingsManager,
        IConnectionDetailsConfigStore connectionDetailsConfigStore,
        IAutoConnectSettingManager autoConnectSettingManager,
        IMessagingBus messagingBus,
        ICommandFactory commandFactory,
        ICardLayoutStateController cardLayoutStateController,
        IConnectionRatingService connectionRatingService,
        IEducationalMessageService educationalMessageService,
        ILogger<BaseConnectedViewModel> logger)
    {
        _vpnConnectionPauseService = vpnConnectionPauseService;
        _eventFacade = eventFacade;
        _connectionPauseTimerService = connectionPauseTimerService;
        _appUiEvents = appUiEvents;
        _appSettingsManager = appSettingsManager;
        _connectionDetailsConfigStore = connectionDetailsConfigStore;
        _autoConnectSettingManager = autoConnectSettingManager;
        _messagingBus = messagingBus;
        _connectionRatingService = connectionRatingService;
        _educationalMessageService = educationalMessageService;
        _navigator = navigator;
        CardLayoutStateController = cardLayoutStateController;
        _logger = logger;

        // Each command is bound to one of the methods below and registered under its own name; the
        // methods receive the command's cancellation token.
        DisconnectCommand = commandFactory.Create("DisconnectCommand", Disconnect);
        PauseCommand = commandFactory.Create("PauseCommand", Pause);
        ReconnectCommand = commandFactory.Create("ReconnectCommand", Reconnect);
        ShowAllLocationsCommand = commandFactory.Create("ShowAllLocationsCommand", ShowAllLocations);
        OpenConnectionAndSecurityCommand = commandFactory.Create("OpenConnectionAndSecurityCommand", OpenConnectionAndSecurity);
        OpenHelpCommand = commandFactory.Create("OpenHelpCommand", OpenHelp);
        ToggleConnectionDetailsCommand = commandFactory.Create("ToggleConnectionDetailsCommand", ToggleConnectionDetails);
        MoreMenuShownCommand = commandFactory.Create("MoreMenuShownCommand", MoreMenuShown);
    }

    public ICardLayoutStateController CardLayoutStateController { get; }

    public string CityName
    {
        get => _cityName;
        private set => Set(ref _cityName, value);
    }

    public string CountryName
    {
        get => _countryName;
        private set => Set(ref _countryName, value);
    }

    public string CountryCode
    {
        get => _countryCode;
        private set => Set(ref _countryCode, value);
    }

    public bool IsAutoConnect
    {
        get => _isAutoConnect;
        private set => Set(ref _isAutoConnect, value);
    }

    /// <summary>
    /// Disconnect asks the educational-message service only while this is true; subclasses return
    /// false to skip that check entirely.
    /// </summary>
    protected virtual bool ShowsEducationalMessage => true;

    public IAsyncRelayCommand DisconnectCommand { get; }
    public IAsyncRelayCommand PauseCommand { get; }
    public IAsyncRelayCommand ReconnectCommand { get; }
    public IAsyncRelayCommand ShowAllLocationsCommand { get; }
    public IAsyncRelayCommand OpenConnectionAndSecurityCommand { get; }
    public IAsyncRelayCommand OpenHelpCommand { get; }
    public IAsyncRelayCommand ToggleConnectionDetailsCommand { get; }
    public IAsyncRelayCommand MoreMenuShownCommand { get; }

    private bool _connectionDetailsEnabled;

    public bool ConnectionDetailsEnabled
    {
        get => _connectionDetailsEnabled;
        set => Set(ref _connectionDetailsEnabled, value);
    }

    private int _defaultPauseTime;

    /// <summary>
    /// Counted in minutes: Pause and the analytics label both convert it with TimeSpan.FromMinutes.
    /// </summary>
    public int DefaultPauseTime
    {
        get => _defaultPauseTime;
        set
        {
            // An unchanged value returns early, so no save, analytics event or change notification
            // happens.
            if (_defaultPauseTime == value)
            {
                return;
            }

            _defaultPauseTime = value;
            // Runs before the notification, so the setting is already saved by the time bound
            // views see the new value.
            OnDefaultPauseTimeChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        var settings = _appSettingsManager.Get();
        // Loads the stored values; because the pause time assigned next equals the stored one,
        // OnDefaultPauseTimeChanged returns early and activation publishes no analytics and writes
        // no settings.
        ConnectionDetailsEnabled = await _connectionDetailsConfigStore.GetShowConnectionDetails();
        DefaultPauseTime = settings.DefaultConnectionPauseTime;

        await base.OnActivateAsync(cancellationToken);
    }

    private void OnDefaultPauseTimeChanged()
    {
        // Stops a value that came from the settings themselves, as on activation, from being saved
        // again; only a real change, for example 15 to 30 minutes, publishes "default_pause" with
        // the label "30_minutes" and saves.
        if (_appSettingsManager.Get().DefaultConnectionPauseTime == DefaultPauseTime)
        {
            return;
        }

        _eventFacade.PublishAndForget(new UiConnectionClicked(
            "connection_info",
            "default_pause",
            GetDurationAnalyticsLabel(TimeSpan.FromMinutes(DefaultPauseTime))));
        _appSettingsManager.Save(s => s.DefaultConnectionPauseTime = DefaultPauseTime);
    }

    public async Task Disconnect(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("DashboardDisconnectClicked");
        _eventFacade.PublishAndForget(new UiConnectionClicked("home_screen", "disconnect", null), ct);

        // The && short-circuits, so ShouldStayConnected is not called when ShowsEducationalMessage
        // is false; when it returns true the method stops here and no disconnect is requested,
        // though the click has already been logged and published.
        var isEducationalMessageEnabled = ShowsEducationalMessage && await _educationalMessageService.ShouldStayConnected();
        if (isEducationalMessageEnabled)
        {
            return;
        }

        // Auto-connect is suspended before the disconnect request goes out, and only when this
        // card was built with WithAutoConnect(true).
        if (IsAutoConnect)
        {
            await _autoConnectSettingManager.SuspendAutoConnectOnManualDisconnect();
        }

        var disconnectPayload = new LegacyDisconnectRequested(new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.ConnectionCancel,
        });

        _eventFacade.PublishAndForget(disconnectPayload, ct);
        // The rating form is tried only after the disconnect request has been published, never on
        // the early-return path above.
        await _connectionRatingService.TryShowRatingForm();
    }

    public Task Reconnect(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("PauseMenuReconnectClicked");
        _appUiEvents.ItemClicked(id: "connection_info", label: "reconnect", type: UIItemType.Button, value: string.Empty);
        // Publishes the request and completes at once without awaiting any result of the
        // reconnect.
        _eventFacade.PublishAndForget(new LegacyReconnectRequested(VpnReconnectRequested.Default), ct);
        return Task.CompletedTask;
    }

    public bool CanPause()
    {
        return _pauseTask.IsCompleted;
    }

    public async Task Pause(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("DashboardPauseClicked");
        // The task is stored before it is awaited, so while the pause runs CanPause returns false;
        // a DefaultPauseTime of 15 pauses for a 15-minute TimeSpan.
        _pauseTask = PauseConnection(TimeSpan.FromMinutes(DefaultPauseTime));
        await _pauseTask;
    }

    /// <summary>
    /// Chainable setters: each assigns one property, raising its change notification, and returns
    /// the same instance so a caller can configure the card in one expression.
    /// </summary>
    public BaseConnectedViewModel WithCityName(string cityName)
    {
        CityName = cityName;
        return this;
    }

    public BaseConnectedViewModel WithCountryName(string countryName)
    {
        CountryName = countryName;
        return this;
    }

    public BaseConnectedViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;
        return this;
    }

    public BaseConnectedViewModel WithAutoConnect(bool isAutoConnect)
    {
        IsAutoConnect = isAutoConnect;
        return this;
    }

    /// <summary>
    /// Only records that the more menu was shown; it changes no state.
    /// </summary>
    private Task MoreMenuShown(CancellationToken ct)
    {
        _appUiEvents.ItemShown(id: "home_screen", label: "connection_info", type: UIItemType.Menu, value: string.Empty);
        return Task.CompletedTask;
    }

    private Task ShowAllLocations(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new ActivateSearch(), ct);
        _appUiEvents.ItemClicked(id: "connection_info", label: "switch_location", type: UIItemType.Button, value: string.Empty);
        return Task.CompletedTask;
    }

    private async Task OpenConnectionAndSecurity(CancellationToken token)
    {
        await _navigator.NavigateToConnectionSettings(token);
        _appUiEvents.ItemClicked(id: "connection_info", label: "change_vpn_settings", type: UIItemType.Button, value: string.Empty);
    }

    private async Task OpenHelp(CancellationToken token)
    {
        await _navigator.NavigateToMainTab(new NavigationUri("supportCenter"), token);
        _appUiEvents.ItemClicked(id: "connection_info", label: "help", type: UIItemType.Button, value: string.Empty);
    }

    /// <summary>
    /// Reads the persisted value rather than the bound property, inverts it, saves it, and only
    /// then awaits the change event, so listeners reading the store see the new value; the
    /// analytics value reports the state after the toggle, "turn_on" or "turn_off".
    /// </summary>
    private async Task ToggleConnectionDetails(CancellationToken ct)
    {
        var isShowConnectionDetails = await _connectionDetailsConfigStore.GetShowConnectionDetails();
        ConnectionDetailsEnabled = !isShowConnectionDetails;

        await _connectionDetailsConfigStore.SetShowConnectionDetails(ConnectionDetailsEnabled);

        await _eventFacade.PublishAsync(new ShowConnectionDetailsSettingChanged(), ct);

        _appUiEvents.ItemClicked(
            id: "connection_info",
            label: "show_connection_details",
            type: UIItemType.Button,
            value: ConnectionDetailsEnabled ? "turn_on" : "turn_off");
    }

    /// <summary>
    /// Announces the pause in order: analytics, timer start and two bus notifications; the timer
    /// and bus calls are not awaited but handed to SafeIgnore with the logger. Only the pause
    /// service's task is returned, so that task alone decides when Pause finishes and CanPause
    /// turns true again.
    /// </summary>
    [SuppressMessage(
        category: "Reliability",
        checkId: "CA2007:ConsiderCallingConfigureAwait",
        Justification = """
                        Library caliburn.micro uses its own synchronization context in main view.
                        ConfigureAwait(continueOnCapturedContext: false), will render Caliburn samples no longer working.
                        """)]
    private Task PauseConnection(TimeSpan time)
    {
        _eventFacade.PublishAndForget(new UiConnectionClicked("home_screen", "pause", GetDurationAnalyticsLabel(time)));
        _connectionPauseTimerService.TimerStart(time).SafeIgnore(_logger);
        _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_logger);
        _messagingBus.RaiseEvent(new ConnectionPauseNotification(time)).SafeIgnore(_logger);

        return _vpnConnectionPauseService.Pause(time);
    }

    /// <summary>
    /// Builds the analytics duration label: 30 minutes gives "30_minutes", exactly 60 gives
    /// "1_hour", and 1440 gives TotalHours 24, so "24_hours". A fractional hour count such as 90
    /// minutes gives "1.5_hours", formatted with the current culture.
    /// </summary>
    private static string GetDurationAnalyticsLabel(in TimeSpan time)
    {
        if (time.TotalHours >= 1)
        {
            return time == TimeSpan.FromHours(1) ? "1_hour" : $"{time.TotalHours}_hours";
        }

        return $"{time.TotalMinutes}_minutes";
    }

    public override string ToString()
    {
        // Returns an empty string for every instance instead of the type name.
        return string.Empty;
    }

    public void Dispose()
    {
        // Only suppresses finalization; no dependency is released here.
        GC.SuppressFinalize(this);
    }
}
