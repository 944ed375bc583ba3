/*
 * Drives the dashboard's VPN connection panel. It has actions to connect, cancel, resume and
 * untrust, plus a combo button whose entries pause, reconnect or disconnect. Each entry's duration
 * encodes its action: negative disconnects, zero reconnects and positive values pause for that
 * many minutes. When the VpnState property changes, the combo entries are rebuilt and one of three
 * IP-info child view models (user, server or trusted Wi-Fi) is activated, followed by an ISP
 * information refresh. Most analytics and service calls are started without being awaited through
 * SafeIgnore, and pause and resume are guarded by a flag plus an async lock.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates;
using LorbeRel.Application.ViewModels.SidePanel.Connection;
using LorbeRel.Controls;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using TaskExtensions = BrareVan.LorbeRel.Common.Extensions.TaskExtensions;
using LorbeRel.Core.Messages.Connection;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN;

/// <summary>
/// Inherits connection-state handling from its base class and also handles ConnectionPausedTimeSpan
/// UI events, which drive the pause countdown label.
/// </summary>
public class ConnectionViewModel
    : BaseConnectionStateHandler,
        IDisposable,
        IUiEventHandler<ConnectionPausedTimeSpan>
{
    /// <summary>
    /// Starts as null! and is assigned by FillConnectionComboButtonEntries during construction. It
    /// can still end up null when no entry's Duration matches the saved preference, because that
    /// assignment uses FirstOrDefault.
    /// </summary>
    public ComboButtonEntry? SelectedConnectionComboButtonItem
    {
        get { return field; }
        set
        {
            // Equals comparison suppresses the change notification when the same entry is assigned
            // again, as happens on every refill that keeps the same preference.
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(SelectedConnectionComboButtonItem));
        }
    } = null!;

    /// <summary>
    /// Shows the pause countdown until the first ConnectionPausedTimeSpan message replaces it;
    /// ordinal comparison avoids a notification when a tick formats to the same text.
    /// </summary>
    public string ConnectionPausedLabel
    {
        get { return field; }
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ConnectionPausedLabel));
        }
    } = TranslationKeys.ConnectionPausedSubLabel.GetValue("00:59");

    /// <summary>
    /// Bound to the combo button and repopulated in place through the Update extension, so the
    /// collection instance itself never changes.
    /// </summary>
    public ObservableCollection<ComboButtonEntry> ConnectionComboButtonEntries { get; } = new();
    private readonly IEventFacade _eventFacade;
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IVpnConnectionController _vpnConnectionController;
    private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IConnectionPauseTimerService _connectionPauseTimerService;
    private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

    private readonly IMessagingBus _messagingBus;

    private readonly UserIpInfoViewModel _userIpInfoViewModel;
    private readonly ServerIpInfoViewModel _serverIpInfoViewModel;
    private readonly TrustedWifiIpInfoViewModel _trustedWifiIpInfoView;

    /// <summary>
    /// Pause and resume each have their own lock, so a resume is never blocked behind a pause that
    /// is in progress, or the reverse.
    /// </summary>
    private readonly AsyncLock _resumeAsyncLock = new();
    private readonly AsyncLock _pauseAsyncLock = new();
    /// <summary>
    /// Sentinel duration for the disconnect entry; any negative Duration is routed to Disconnect in
    /// OnConnectionComboButtonItemClicked.
    /// </summary>
    private const int DisconnectDuration = -1;
    private readonly ITranslationProvider _translationProvider;
    private readonly IAppSettingsManager _appSettings;

    private readonly IIspInformationProvider _ispInformationProvider;

    public ConnectionViewModel(
        IEventFacade eventFacade,
        IMessagingBus messagingBus,
        ICurrentUser currentUser,
        IVpnConnectionStateService vpnConnectionStateService,
        IVpnConnectionController vpnConnectionController,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IConnectionPauseTimerService connectionPauseTimerService,
        IVpnConnectionPauseService vpnConnectionPauseService,
        IAutoConnectResolver autoConnectResolver,
        UserIpInfoViewModel userIpInfoViewModel,
        ServerIpInfoViewModel serverIpInfoViewModel,
        TrustedWifiIpInfoViewModel trustedWifiIpInfoView,
        ITranslationProvider translationProvider,
        IAppSettingsManager appSettings,
        IIspInformationProvider ispInformationProvider)
        : base(eventFacade, currentUser, vpnConnectionStateService)
    {
        _eventFacade = eventFacade;
        _vpnConnectionController = vpnConnectionController;
        _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
        _connectionPauseTimerService = connectionPauseTimerService;
        _vpnConnectionPauseService = vpnConnectionPauseService;
        _autoConnectResolver = autoConnectResolver;
        _userIpInfoViewModel = userIpInfoViewModel;
        _serverIpInfoViewModel = serverIpInfoViewModel;
        _messagingBus = messagingBus;
        _trustedWifiIpInfoView = trustedWifiIpInfoView;
        _translationProvider = translationProvider;
        _appSettings = appSettings;
        _vpnConnectionStateService = vpnConnectionStateService;

        // Reads _appSettings and _translationProvider, so it must stay after those fields are
        // assigned above.
        FillConnectionComboButtonEntries();

        // Rebuilds the entries whenever the language changes; Dispose removes this callback.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        _ispInformationProvider = ispInformationProvider;
        // Listens to this object's own "VpnState" property through the weak-event manager, and
        // only that property name triggers Handler.
        PropertyChangedEventManager.AddHandler(this, Handler, "VpnState");
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Picks and activates the IP-info child for the current VpnState before base
        // initialization runs.
        await ActivateIpInfoVm();
        await base.OnInitializeAsync(cancellationToken);
    }

    private void Handler(object? sender, PropertyChangedEventArgs e)
    {
        // The handler is synchronous, so the async state work is handed to SafeIgnore rather than
        // awaited, and the handler returns at once.
        TaskExtensions
            .SafeIgnore(OnVpnStatePropertyChanged());
    }

    public async Task CancelConnection()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsCancelClicked()));
        TaskExtensions.SafeIgnore(_eventFacade.PublishAsync(new global::LorbeRel.Core.Messages.Status.CancelConnection()));
        // When the untrusted Wi-Fi auto-connect prompt returns true, the cancel ends here and no
        // disconnect is requested. The click events above are still published in that case.
        if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
        {
            return;
        }

        await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.VpnPanelCancel,
            AnalyticsItemName = "dashboard_screen"
        });
    }

    /// <summary>
    /// Re-entry guard for Connect; it covers only the 500 ms delay window.
    /// </summary>
    private bool _isRunning;

    public async Task Connect()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsConnectClicked()));
        // A second click during the delay returns here, although its click event has already been
        // published.
        if (_isRunning)
        {
            return;
        }

        try
        {
            _isRunning = true;
            IsBusy = true;
            // After the delay the quick connect is started without being awaited, so _isRunning is
            // cleared before the connection attempt finishes.
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            TaskExtensions.SafeIgnore(QuickConnectAfterDelay());
        }
        finally
        {
            _isRunning = false;
        }
    }

    private bool _resumeClicked;

    public async Task Resume()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsResumeClicked()));
        // The flag is checked before waiting on the lock, so a click that arrives while a resume
        // holds the lock returns immediately instead of queuing another resume.
        if (_resumeClicked)
        {
            return;
        }

        using (await _resumeAsyncLock.LockAsync())
        {
            _resumeClicked = true;
            TaskExtensions.SafeIgnore(SendResumeAnalytics());
            // Resume is called synchronously, while stopping the pause timer is started without
            // being awaited.
            _vpnConnectionPauseService.Resume();
            TaskExtensions.SafeIgnore(_connectionPauseTimerService.TimerStop());
            _resumeClicked = false;
        }
    }

    /// <summary>
    /// Sets IsBusy and publishes a trust-status change carrying true together with the untrust
    /// click event. Nothing is awaited, so the method completes synchronously.
    /// </summary>
    public async Task Untrust()
    {
        IsBusy = true;
        _eventFacade.PublishAndForget(new NetworkTrustStatusChangedMessage(true));
        _eventFacade.PublishAndForget(new CurrentWifiUntrustedClicked());
    }

    private bool _pausedClicked;

    public async Task OnConnectionComboButtonItemClicked(Melranex.UI.Controls.Controls.Buttons.ItemClickedRoutedEventArgs args)
    {
        // Clicks on items that are not ComboButtonEntry instances are ignored.
        if (args.Item is not ComboButtonEntry entry)
        {
            return;
        }

        SelectedConnectionComboButtonItem = entry;

        // In the meshnet state the only entry is the forced Disconnect (-1), so the saved pause
        // preference is left untouched there.
        if (VpnState != ConnectionState.MeshnetConnected)
        {
            _appSettings.Save(
               (SettingsDto s) => s.DashboardConnectionPreferredPauseButtonOption =
                   entry.Duration);
        }

        // For example, an entry with Duration 15 calls Pause(15), which pauses for a 15-minute
        // TimeSpan. Duration -1 calls Disconnect and Duration 0 calls Reconnect.
        switch (entry.Duration)
        {
            case < 0:
                await Disconnect();
                break;
            case 0:
                await Reconnect();
                break;
            default:
                {
                    await Pause(entry.Duration);
                    break;
                }
        }
    }

    public Task Handle(ConnectionPausedTimeSpan message, CancellationToken cancellationToken)
    {
        // Timer ticks are ignored unless the UI state is Paused, so a late tick after resuming
        // cannot overwrite the label.
        if (VpnState == ConnectionState.Paused)
        {
            // Minutes come from floored TotalMinutes and are not capped at 59. For example,
            // TimeLeft 1h 5m 7s gives TotalMinutes 65.1, floored to 65, plus Seconds 7, producing
            // "65:07".
            string formattedTime = $"{Math.Floor(message.TimeLeft.TotalMinutes):00}:{message.TimeLeft.Seconds:00}";
            ConnectionPausedLabel =
                TranslationKeys.ConnectionPausedSubLabel.GetValue(formattedTime);
        }

        return Task.CompletedTask;
    }

    public async Task OnVpnStatePropertyChanged()
    {
        // Entries are rebuilt first because the meshnet state changes which entries exist.
        FillConnectionComboButtonEntries();

        await ActivateIpInfoVm();
    }

    private async Task ActivateIpInfoVm()
    {
        // The Connected, MeshnetConnected and AutoConnected states show server info.
        // OnTrustedNetwork shows trusted Wi-Fi info, and every other state, including any value
        // not listed, shows the user's own IP info.
        switch (VpnState)
        {
            case ConnectionState.Connected:
            case ConnectionState.MeshnetConnected:
            case ConnectionState.AutoConnected:
                // Server details are set before the server child is activated, so it has the
                // current server data when it is shown.
                await UpdateServerIpInfo(_vpnConnectionStateService.CurrentState);
                await ActivateServerIpInfoVm(CancellationToken.None);
                break;
            case ConnectionState.OnTrustedNetwork:
                await ActivateTrustedWifiIpInfoVm(CancellationToken.None);
                break;
            case ConnectionState.Disconnected:
            case ConnectionState.Paused:
                // Disconnected and Paused use the variant that passes false to
                // UpdateIspInformation. The transitional and offline states pass true.
                await ActivateUserIpInfoVmWithDelay(CancellationToken.None);
                break;
            case ConnectionState.Disconnecting:
            case ConnectionState.Connecting:
            case ConnectionState.FindingServer:
            case ConnectionState.AutoConnecting:
            case ConnectionState.FindingServerOnAutoConnect:
            case ConnectionState.CheckingPreferencesOnAutoConnect:
            case ConnectionState.Offline:
                await ActivateUserIpInfoVmWithoutDelay(CancellationToken.None);
                break;
            default:
                await ActivateUserIpInfoVmWithoutDelay(CancellationToken.None);
                break;
        }
    }

    private void FillConnectionComboButtonEntries()
    {
        // The saved preference is read on every fill, so a choice saved by a click is reapplied
        // after later rebuilds.
        int lastSelectedDuration = _appSettings.Get().DashboardConnectionPreferredPauseButtonOption;
        if (VpnState is ConnectionState.MeshnetConnected)
        {
            // In the meshnet state the selection is forced to the single Disconnect entry,
            // whatever preference is saved.
            lastSelectedDuration = DisconnectDuration;
            ConnectionComboButtonEntries.Update(new[]
            {
                new ComboButtonEntry(_translationProvider, VPNConnectionEntry.Disconnect, DisconnectDuration),
            });
        }
        else
        {
            // One entry is created per enum value. Several enum values share a duration, so the
            // FirstOrDefault below selects the first matching entry in enum order; for example, a
            // saved 5 selects whichever of Pause5Min and PauseFor5Mins comes first.
            ConnectionComboButtonEntries.Update(Enum
                .GetValues(typeof(VPNConnectionEntry)).Cast<VPNConnectionEntry>()
                .Select(l => new ComboButtonEntry(_translationProvider, l, GetDurationFromEnum(l))));
        }

        SelectedConnectionComboButtonItem = ConnectionComboButtonEntries
            .FirstOrDefault(l => l.Duration == lastSelectedDuration);
    }

    private void HandleLanguageChanged(object? sender, EventArgs args)
    {
        // Clearing first makes the refill create fresh entries that carry the newly translated
        // text.
        ConnectionComboButtonEntries.Clear();
        FillConnectionComboButtonEntries();
    }

    private static int GetDurationFromEnum(VPNConnectionEntry vpnConnectionEntry)
    {
        // The enum members are mapped in pairs to shared durations: 5, 15 or 60 minutes, -1 for
        // disconnect and 0 for reconnect. Fill iterates every enum value, so a member without a
        // mapping here throws during construction.
        return vpnConnectionEntry switch
        {
            VPNConnectionEntry.Pause5Min or VPNConnectionEntry.PauseFor5Mins => 5,
            VPNConnectionEntry.Pause15 or VPNConnectionEntry.PauseFor15Minutes => 15,
            VPNConnectionEntry.Pause1Hour or VPNConnectionEntry.PauseFor1Hour => 60,
            VPNConnectionEntry.Disconnect or VPNConnectionEntry.DisconnectText => DisconnectDuration,
            VPNConnectionEntry.Reconnect or VPNConnectionEntry.DashboardVpnReconnect => 0,
            _ => throw new ArgumentOutOfRangeException(nameof(vpnConnectionEntry), vpnConnectionEntry, null)
        };
    }

    private async Task Reconnect()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsReconnectClicked()));
        // Reconnect is awaited and carries disconnect analytics that mark the dashboard as its
        // origin.
        await _vpnConnectionController.Reconnect(new VpnReconnectRequested
        {
            DisconnectAnalyticsData = new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.VpnResconnect,
                AnalyticsItemName = "dashboard_screen"
            }
        });
    }

    private async Task Pause(int minutes)
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsPauseClicked()));
        // This uses the same flag-then-lock pattern as Resume, so extra pause clicks return early
        // instead of queuing.
        if (_pausedClicked)
        {
            return;
        }

        using (await _pauseAsyncLock.LockAsync())
        {
            _pausedClicked = true;
            // PauseConnection returns an already completed task, so the lock is held only while
            // the work is started.
            await PauseConnection(TimeSpan.FromMinutes(minutes));
            _pausedClicked = false;
        }
    }

    private Task PauseConnection(TimeSpan time)
    {
        // Sends pause analytics, starts the countdown timer, raises the disconnect-intent
        // notification and then asks the pause service to pause. None of these calls is awaited.
        TaskExtensions.SafeIgnore(SendPauseConnectionAnalytics(time));
        TaskExtensions.SafeIgnore(_connectionPauseTimerService.TimerStart(time));
        TaskExtensions.SafeIgnore(SendDisconnectAnalytics());

        TaskExtensions.SafeIgnore(_vpnConnectionPauseService.Pause(time, false));

        return Task.CompletedTask;
    }

    private async Task Disconnect()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(new DashboardsDisconnectClicked()));
        // Returns when the service already reports Disconnected, unless the UI state is Paused; in
        // the paused case the abort-pause path below must still run.
        if (_vpnConnectionStateService.VpnState == global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected &&
            VpnState != ConnectionState.Paused)
        {
            return;
        }

        // The prompt is skipped in the meshnet and paused states. For a paused connection it is
        // shown only if needed, inside TryDisconnectWhilePaused.
        if (VpnState != ConnectionState.MeshnetConnected && VpnState != ConnectionState.Paused)
        {
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }
        }

        bool shouldAutoConnect = await _autoConnectResolver.ShouldAutoConnect();
        // A paused connection is not disconnected through the controller; an abort-pause request
        // is published instead.
        if (VpnState == ConnectionState.Paused)
        {
            await TryDisconnectWhilePaused(shouldAutoConnect);
            return;
        }

        await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.VpnPanel,
            AnalyticsItemName = "dashboard_screen"
        });
    }

    private Task SendResumeAnalytics()
    {
        TaskExtensions.SafeIgnore(_eventFacade.Publish(
            new UiConnectionClicked(
                "dashboard_screen",
                "connect_resume")));

        return Task.CompletedTask;
    }

    private async Task TryDisconnectWhilePaused(bool shouldAutoConnect)
    {
        // If auto-connect should not apply, the pause is aborted at once. Otherwise the prompt
        // decides: a true result cancels the action, and a false result aborts the pause.
        var result = !shouldAutoConnect;

        if (!result)
        {
            result = !await _autoConnectOnUntrustedWifiMessageBoxes
                .ShowDisableAutoConnectOnUntrustedMessage();
        }

        if (result)
        {
            TaskExtensions.SafeIgnore(_eventFacade.Publish(new AbortPauseRequested()));
        }
    }

    private Task SendPauseConnectionAnalytics(TimeSpan time)
    {
        // TotalMinutes is formatted with the invariant culture, so a 15-minute pause is sent as
        // "15" whatever the UI language.
        TaskExtensions.SafeIgnore(
            _eventFacade.Publish(
                new AnalyticsEvent(
                    UIAnalyticItemType.ActionButton,
                    "Snooze",
                    "dashboard_screen",
                    time.TotalMinutes.ToString(CultureInfo.InvariantCulture))));

        return Task.CompletedTask;
    }

    private async Task SendDisconnectAnalytics()
    {
        // Raised on the messaging bus rather than the event facade, as part of starting a pause.
        TaskExtensions.SafeIgnore(_messagingBus.RaiseEvent(new UiDisconnectIntentNotification()));
        await Task.CompletedTask;
    }

    private async Task QuickConnectAfterDelay()
    {
        await _vpnConnectionController.QuickConnectAsync("dashboard_screen");
    }

    private async Task ActivateUserIpInfoVm(CancellationToken cancellationToken)
    {
        // The flag is true only when the state is Connecting at the moment of activation.
        _userIpInfoViewModel.CantUpdateIpInfo = VpnState == ConnectionState.Connecting;
        _userIpInfoViewModel.StartWaitingForIpData();
        await ActivateItemAsync(_userIpInfoViewModel, cancellationToken);
    }

    private async Task ActivateUserIpInfoVmWithoutDelay(CancellationToken cancellationToken)
    {
        await ActivateUserIpInfoVm(cancellationToken);
        // Differs from the delayed variant only in passing true to UpdateIspInformation.
        await _ispInformationProvider.UpdateIspInformation(true);
    }

    private async Task ActivateUserIpInfoVmWithDelay(CancellationToken cancellationToken)
    {
        await ActivateUserIpInfoVm(cancellationToken);
        // Passes false, which Disconnected and Paused states use.
        await _ispInformationProvider.UpdateIspInformation(false);
    }

    private async Task ActivateServerIpInfoVm(CancellationToken cancellationToken)
    {
        // This is reached only from connected states, so the flag normally evaluates false unless
        // the state changes between awaits.
        _serverIpInfoViewModel.CantUpdateIpInfo = VpnState == ConnectionState.Connecting;
        _serverIpInfoViewModel.StartWaitingForIpData();
        await ActivateItemAsync(_serverIpInfoViewModel, cancellationToken);
        await _ispInformationProvider.UpdateIspInformation(true);
    }

    private async Task ActivateTrustedWifiIpInfoVm(CancellationToken cancellationToken)
    {
        // Follows the same activation sequence as the user and server children: set the flag,
        // start waiting for data, activate, then refresh the ISP information.
        _trustedWifiIpInfoView.CantUpdateIpInfo = VpnState ==
            ConnectionState.Connecting;
        _trustedWifiIpInfoView.StartWaitingForIpData();
        await ActivateItemAsync(_trustedWifiIpInfoView, cancellationToken);
        await _ispInformationProvider.UpdateIspInformation(true);
    }

    private async Task UpdateServerIpInfo(VpnConnectionState serverConnectionState)
    {
        // Connection types not listed, or missing connection parameters, leave the server child's
        // previous info unchanged.
        switch (serverConnectionState.ConnectionParameters?.ConnectionType)
        {
            case ConnectionType.Standard:
            case ConnectionType.StandardSpecificServer:
            case ConnectionType.Obfuscated:
            case ConnectionType.ObfuscatedSpecificServer:
                _serverIpInfoViewModel.SetServerInfo(GetStandardVpnServerInfo(serverConnectionState));
                break;
            case ConnectionType.Fastest:
            case ConnectionType.QuickConnect:
            case ConnectionType.FastestObfuscated:
            case ConnectionType.QuickObfuscatedConnect:
                _serverIpInfoViewModel.SetServerInfo(GetCategoryServerInfo(serverConnectionState));
                break;
            case ConnectionType.Meshnet:
                _serverIpInfoViewModel.SetServerInfo(GetMeshnetServerInfo(serverConnectionState));
                break;
        }

        await Task.CompletedTask;
    }

    private static ServerInfo GetStandardVpnServerInfo(VpnConnectionState serverConnectionState)
        => new()
        {
            ServerName = serverConnectionState.ServerName(),
            CountryName = serverConnectionState.ActiveServer?.MetaData.CountryName,
            Flag = serverConnectionState.ServerCountryCode().GetValueFromDescription<Melranex.UI.Controls.Controls.Icons.FlagType>(),
            IsStandardConnection = true
        };

    /// <summary>
    /// Used for fastest and quick-connect types; it shows the server category as both the group and
    /// the icon.
    /// </summary>
    private static ServerInfo GetCategoryServerInfo(VpnConnectionState serverConnectionState)
        => new()
        {
            ServerName = serverConnectionState.ServerName(),
            ServerGroup = serverConnectionState.ServerCategory(),
            Icon = serverConnectionState.ServerCategory().ToIcon32Types(),
            IsCategoryConnection = true
        };

    private static ServerInfo GetMeshnetServerInfo(VpnConnectionState serverConnectionState)
        => new()
        {
            ServerName = serverConnectionState.ServerName(),
            Icon = serverConnectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType.ToIcon32Types() ??
                   Melranex.UI.Controls.Controls.Icons.IconTypes.ConnectValsaLia,
            IsMeshnetConnection = true
        };

    public void Dispose()
    {
        // Removes the language callback registered in the constructor, so the provider no longer
        // rebuilds this instance's entries.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
