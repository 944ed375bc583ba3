/*
 * Drives the dashboard panel that shows the public IP, the server name, the protocol and how long
 * the connection has lasted. Connection-state notifications restart or reset the stopwatch and
 * tick timer, update the state and Meshnet flags, and start an IP/ISP reload once the state
 * settles. Changes on the IP info object, language changes and IP insight notifications refresh
 * the server and IP texts. A periodic timer turns the stopwatch's elapsed time into a localized
 * text. Dispose stops the stopwatch and timer and removes the timer subscription.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Extensions;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using Caliburn.Micro;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

public class IpAndIspInformationStatusViewModel : Screen,
    IEventHandler<IpInsightsChanged>, IEventHandler<ShowConnectionDetailsSettingChanged>,
    ISubscribedEventHandler<ConnectionStateChanged>, IAfterStartup, IDisposable
{
    /// <summary>
    /// Period handed to the timer provider; each tick re-renders ConnectedTimerAltText from the
    /// stopwatch.
    /// </summary>
    private static readonly TimeSpan _updatePeriod = TimeSpan.FromMilliseconds(250);

    private readonly IConnectionStateService _connectionStateService;
    private readonly IConnectionDetailsConfigStore _connectionDetailsConfigStore;
    private readonly IStopwatch _connectedStopwatch;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger<IpAndIspInformationStatusViewModel> _logger;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;
    private readonly System.Timers.Timer _timer;
    private string _serverAltText = string.Empty;
    private string _connectedTimerAltText = string.Empty;
    private ConnectionState _connectionState;
    private bool _isMeshnetConnection;
    private bool _enabledBySettings;

    public IIPAndIspInfo IPAndIspInfo { get; }

    /// <summary>
    /// While a fetch is pending this shows the unknown-protection text even if an address is
    /// already held; with no address it is empty. It is computed on each read, and OnIpChanged
    /// raises its change notification.
    /// </summary>
    public string IpAltText => IPAndIspInfo.IsWaitingForIpData
        ? TranslationKeys.DashboardConnectedVPNProtectionUnknown.GetEnumValue()
        : IPAndIspInfo.IpAddress.IsNullOrEmpty()
            ? string.Empty
            : TranslationKeys.DashboardConnectedVPNProtectionIpAddress.GetEnumFormattedValue(IPAndIspInfo.IpAddress);

    public string ServerAltText
    {
        get => _serverAltText;
        private set
        {
            // The ordinal comparison means only a real text change notifies the UI, even though
            // UpdateServerAltText runs on many events.
            if (!string.Equals(_serverAltText, value, StringComparison.Ordinal))
            {
                _serverAltText = value;
                NotifyOfPropertyChange(nameof(ServerAltText));
            }
        }
    }

    public bool IsOnionConnection => _connectionStateService.State.VpnConnection.IsConnectionOfCategory(ServerGroup.Onion);

    public string ProtocolText => _connectionStateService.State.VpnConnection.Protocol()?.ToString() ?? string.Empty;

    public bool IsProtocolDisplayEnabled => _featureConfig.CurrentValue.IsProtocolDisplayEnabled;

    public string ConnectedTimerAltText
    {
        get => _connectedTimerAltText;
        set
        {
            if (!string.Equals(_connectedTimerAltText, value, StringComparison.Ordinal))
            {
                _connectedTimerAltText = value;
                // IsConnectedTimerEnabled depends on this text being non-empty, so it is notified
                // together with it.
                NotifyOfPropertyChange(nameof(IsConnectedTimerEnabled));
                NotifyOfPropertyChange(nameof(ConnectedTimerAltText));
            }
        }
    }

    /// <summary>
    /// Right after connecting, SetConnectedStopwatch clears the text, so the timer stays hidden
    /// until the first tick fills it in.
    /// </summary>
    public bool IsConnectedTimerEnabled => ConnectionState.IsConnectedState() && !ConnectedTimerAltText.IsNullOrEmpty();

    public ConnectionState ConnectionState
    {
        get => _connectionState;
        set
        {
            if (_connectionState == value)
            {
                return;
            }

            _connectionState = value;
            // IsConnectedTimerEnabled and IsDisconnected are derived from ConnectionState and get
            // no change events of their own, so they are raised here.
            NotifyOfPropertyChange(nameof(IsConnectedTimerEnabled));
            NotifyOfPropertyChange(nameof(IsDisconnected));
            NotifyOfPropertyChange(nameof(ConnectionState));
        }
    }

    public bool IsDisconnected => ConnectionState.IsDisconnectedState();

    public bool IsMeshnetConnection
    {
        get => _isMeshnetConnection;
        set
        {
            if (_isMeshnetConnection == value)
            {
                return;
            }

            _isMeshnetConnection = value;
            NotifyOfPropertyChange(nameof(IsMeshnetConnection));
        }
    }

    public bool EnabledBySettings
    {
        get => _enabledBySettings;
        set
        {
            if (_enabledBySettings == value)
            {
                return;
            }

            _enabledBySettings = value;
            NotifyOfPropertyChange(nameof(EnabledBySettings));
        }
    }

    public IpAndIspInformationStatusViewModel(
        IIPAndIspInfo ipAndIspInfo,
        IConnectionStateService connectionStateService,
        IConnectionDetailsConfigStore connectionDetailsConfigStore,
        IStopwatch stopwatch,
        ITimerProvider timerProvider,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILogger<IpAndIspInformationStatusViewModel> logger,
        IServerDisplayNameFormatter serverDisplayNameFormatter,
        ITranslationProvider translationProvider)
    {
        IPAndIspInfo = ipAndIspInfo;
        _connectionStateService = connectionStateService;
        _connectionDetailsConfigStore = connectionDetailsConfigStore;
        _featureConfig = featureConfig;

        // IpAltText reads both IpAddress and IsWaitingForIpData, so a change to either goes to
        // OnIpChanged; the weak event manager keeps the info object from holding this view model
        // alive.
        PropertyChangedEventManager.AddHandler(IPAndIspInfo, OnIpChanged, nameof(IIPAndIspInfo.IpAddress));
        PropertyChangedEventManager.AddHandler(IPAndIspInfo, OnIpChanged, nameof(IIPAndIspInfo.IsWaitingForIpData));

        _connectedStopwatch = stopwatch;
        _logger = logger;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;

        _timer = timerProvider.GetSystemTimer(_updatePeriod);
        // Weak subscription to Elapsed; Dispose removes it before disposing the timer.
        System.Windows.WeakEventManager<System.Timers.Timer, ElapsedEventArgs>.AddHandler(_timer, nameof(System.Timers.Timer.Elapsed), TimerElapsed);

        translationProvider.ExecuteOnLanguageChanged((sender, args) => OnLanguageChanged(sender, args));

        // Sets the server text from the current state before any notification arrives.
        UpdateServerAltText();
    }

    public Task Handle(ShowConnectionDetailsSettingChanged notification, CancellationToken ct)
    {
        return UpdateEnabledBySettings();
    }

    public Task Handle(IpInsightsChanged notification, CancellationToken cancellationToken)
    {
        // Insight changes are ignored while the screen is inactive, and the reload runs silently.
        if (IsActive)
        {
            NotifyOfServerChange();
            LoadIpIspInfo(silently: true, cancellationToken);
        }

        return Task.CompletedTask;
    }

    public Task Handle(ConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Server and protocol texts are refreshed on every notification, even when the state value
        // is unchanged.
        NotifyOfServerChange();

        if (ConnectionState != _connectionStateService.State.State)
        {
            // The stopwatch logic must run before ConnectionState is assigned, because it needs
            // the old value: Connecting to Connected restarts it, while Connected to a
            // non-connected state resets it.
            SetConnectedStopwatch(ConnectionState, _connectionStateService.State.State);
            ConnectionState = _connectionStateService.State.State;
            // A null ConnectionParameters gives null, which fails the pattern, so the flag becomes
            // false.
            IsMeshnetConnection = _connectionStateService.State.VpnConnection.ConnectionParameters?.ConnectionType
                               is global::LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet;
            // The non-silent load runs only when the new state is settled, so transitional states
            // do not trigger a fetch.
            if (ConnectionState.IsSettledState())
            {
                LoadIpIspInfo(silently: false, cancellationToken);
            }
        }

        return Task.CompletedTask;
    }

    public Task OnAfterStartup()
    {
        NotifyOfServerChange();
        // Startup load is silent, so it is skipped if a fetch is already pending.
        LoadIpIspInfo(silently: true, CancellationToken.None);

        return Task.CompletedTask;
    }

    internal void TimerElapsed(object? sender, EventArgs e)
    {
        ConnectedTimerAltText = FormatToHoursMinutesSeconds(_connectedStopwatch.Elapsed);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The setting is read before base activation, so EnabledBySettings is current when
        // activation completes.
        await UpdateEnabledBySettings();

        await base.OnActivateAsync(cancellationToken);
    }

    private void NotifyOfServerChange()
    {
        UpdateServerAltText();
        NotifyOfPropertyChange(() => ProtocolText);
        NotifyOfPropertyChange(() => IsOnionConnection);
    }

    private void SetConnectedStopwatch(ConnectionState connectionState, ConnectionState newState)
    {
        // Entering any connected state clears the old text, restarts the stopwatch from zero and
        // starts ticking.
        if (newState.IsConnectedState())
        {
            ConnectedTimerAltText = string.Empty;

            _connectedStopwatch.Restart();
            _timer.Start();
        }
        else if (connectionState.IsConnectedState() && connectionState != newState)
        {
            ConnectedTimerAltText = string.Empty;

            _connectedStopwatch.Reset();
            _timer.Stop();
        }
    }

    private void LoadIpIspInfo(bool silently, CancellationToken cancellationToken)
    {
        // A silent request is dropped while a fetch is pending. A non-silent request always calls
        // LoadIpIspInformation.
        if (silently && IPAndIspInfo.IsWaitingForIpData)
        {
            return;
        }

        // The returned task is not awaited here; it is passed to SafeIgnore with the logger.
        IPAndIspInfo.LoadIpIspInformation(cancellationToken, silently).SafeIgnore(_logger);
    }

    private void OnIpChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateServerAltText();
        NotifyOfPropertyChange(() => IpAltText);
        // An IP change may also come with a new server or protocol, so those texts are refreshed
        // too.
        NotifyOfPropertyChange(() => ProtocolText);
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        UpdateServerAltText();
    }

    private void UpdateServerAltText()
    {
        // The text is built from the active server of the current connection state; the
        // ServerAltText setter suppresses unchanged values.
        ServerAltText = _serverDisplayNameFormatter.Format(_connectionStateService.State.VpnConnection.ActiveServer);
    }

    private async Task UpdateEnabledBySettings()
    {
        EnabledBySettings = await _connectionDetailsConfigStore.GetShowConnectionDetails();
    }

    private static string FormatToHoursMinutesSeconds(TimeSpan timeSpan)
    {
        // 1 h 5 min 7 s gives TotalHours 1.085, so the hours form gets (1, 5, 7). 26 h 3 min
        // passes (int)TotalHours = 26, not Hours = 2, so days fold into hours. 3 min 20 s uses the
        // minutes form (3, 20), and 45 s the seconds form (45).
        return timeSpan.TotalHours >= 1 ?
            TranslationKeys.ConnectedTimerBasicHrMinSec.GetEnumFormattedValue((int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds) :
            timeSpan.TotalMinutes >= 1 ?
                TranslationKeys.ConnectedTimerBasicMinSec.GetEnumFormattedValue(timeSpan.Minutes, timeSpan.Seconds) :
                TranslationKeys.ConnectedTimerBasicSec.GetEnumFormattedValue(timeSpan.Seconds);
    }

    public void Dispose()
    {
        // The timer is stopped before it is unsubscribed and disposed.
        _connectedStopwatch.Reset();
        _timer.Stop();
        System.Windows.WeakEventManager<System.Timers.Timer, ElapsedEventArgs>.RemoveHandler(_timer, nameof(System.Timers.Timer.Elapsed), TimerElapsed);
        _timer.Dispose();
    }
}
