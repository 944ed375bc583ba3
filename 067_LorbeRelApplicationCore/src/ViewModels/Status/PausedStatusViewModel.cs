/*
 * Countdown box shown while the connection is paused, or, with ReconnectPauseEnabled, a retry
 * countdown shown as a failed status. Setting Duration starts a DispatcherTimer whose ticks reduce
 * _duration and reformat Countdown. Resume, AbortSnoozeMessage and Dispose set the remaining time
 * to zero. The timer interval is chosen from ReconnectPauseEnabled when Duration is set, while
 * each tick reads the flag again, so the flag has to be set before Duration for step and interval
 * to match. The ISP tooltip part loads information on open and reports its state on close.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;

namespace LorbeRel.Application.Core.ViewModels.Status;

public class PausedStatusViewModel : Screen, IHandle<AbortSnoozeMessage>, IDisposable, ITooltippable
{
    /// <summary>
    /// Starts as Paused; SetUiProperties switches it between Paused and Failed.
    /// </summary>
    public StatusType StatusType { get; private set; } = Status.StatusType.Paused;

    private readonly IUiVpnConnection _uiVpnConnection;
    private readonly IMessagingBus _messagingBus;
    private readonly IEventFacade _eventFacade;
    private readonly IIspInformationProvider _ispInformationProvider;
    private readonly IFeatureConfigFacade _featureConfigFacade;

    private bool _fadeIn;

    private string _countdown;
    private TimeSpan _duration;
    private DispatcherTimer _timer;
    private TimeSpan _initialDuration;
    private bool _reconnectPauseEnabled;
    private bool _tooltipEnabled ;
    private IspTooltipInformation _tooltipInformation;
        
    public PausedStatusViewModel(IUiVpnConnection uiVpnConnection, 
        IMessagingBus messagingBus, 
        IEventFacade eventFacade, 
        IIspInformationProvider ispInformationProvider,
        IFeatureConfigFacade featureConfigFacade)
    {
        _uiVpnConnection = uiVpnConnection;
        _messagingBus = messagingBus;
        _eventFacade = eventFacade;
        _ispInformationProvider = ispInformationProvider;
        _eventFacade?.Subscribe(this);
        _featureConfigFacade = featureConfigFacade;
    }

    public bool FadeIn
    {
        get { return _fadeIn; }
        set
        {
            Set(ref _fadeIn, value);
        }
    }

    public bool TooltipEnabled
    {
        get => _tooltipEnabled;
        set
        {
            Set(ref _tooltipEnabled, value);
        }
    }

    protected override async System.Threading.Tasks.Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Read on each activation, so a config change shows up the next time this box becomes
        // active.
        TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public void Resume()
    {           
        // The cancel notice carries the original length and the elapsed time, e.g. 15 min initial
        // with 9 min left reports 6 min.
        _messagingBus.RaiseEvent(new UiConnectionClickNotification(
            "929nvif186",
            "619rxyo309",
            null));

        _messagingBus.RaiseEvent(new UiSnoozeCancelNotification(
            "431nwtg440",
            _initialDuration,
            _initialDuration - _duration));

        _eventFacade.Publish(new UiConnectionClicked("status_bar", "connect_resume")).SafeIgnore();
            
        // Resumes first, then stops the timer and clears the remaining time so later ticks or
        // reads see zero.
        _uiVpnConnection.Resume();
        _timer.Stop();
        _duration = TimeSpan.Zero;
    }

    public string ResumesInText { get; set; }

    public string ResumeButtonText { get; set; }

    public string Countdown
    {
        get { return _countdown; }
        set
        {
            Set(ref _countdown, value);
        }
    }

    /// <summary>
    /// For reconnect pauses, 90 seconds left shows " 1 min 30 sec"; otherwise 65 minutes left shows
    /// " 1 hr 5 min". Only the Hours and Minutes components are used.
    /// </summary>
    private void FormatCountdown(TimeSpan duration)
    {
        if (ReconnectPauseEnabled)
        {
            Countdown = $" {duration.Minutes} min {duration.Seconds} sec";
        }
        else
        {
            Countdown = $" {duration.Hours} hr {duration.Minutes} min";
        }
    }

    public TimeSpan Duration
    {
        get
        {
            return _duration;
        }
        set
        {
            // Kept so Resume can compute how much of the pause elapsed.
            _initialDuration = value;
            // The old timer is stopped before a new one replaces it, so only one timer drives the
            // countdown.
            _timer?.Stop();
            _duration = value;
            FormatCountdown(_duration);

            _timer = new DispatcherTimer();
            // One-second ticks for reconnect pauses, 15-second ticks otherwise; CountdownTask
            // subtracts the same step.
            _timer.Interval = ReconnectPauseEnabled ? TimeSpan.FromSeconds(1) : TimeSpan.FromSeconds(15);
            _timer.Tick -= CountdownTask;
            _timer.Tick += CountdownTask;
            _timer.Start();
        }
    }

    public bool ReconnectPauseEnabled
    {
        get { return _reconnectPauseEnabled; }
        set
        {
            // Also switches the status type and button texts through SetUiProperties.
            _reconnectPauseEnabled = value;
            SetUiProperties(_reconnectPauseEnabled);
        }
    }

    private void SetUiProperties(bool showReconnectPause)
    {
        if (showReconnectPause)
        {
            StatusType = Status.StatusType.Failed;
            ResumesInText = Translations.RetryingInText;
            ResumeButtonText = Translations.RetryNowText;
        }
        else
        {
            StatusType = Status.StatusType.Paused;
            ResumesInText = Translations.ResumesInText;
            ResumeButtonText = Translations.ResumeNowText;
        }
    }

    /// <summary>
    /// Each tick subtracts one step. For example, 5 minutes with 15-second steps reaches zero after
    /// 20 ticks, and the timer stops when the value equals zero exactly.
    /// </summary>
    private void CountdownTask(object sender, EventArgs e)
    {
        _duration = _duration.Add(ReconnectPauseEnabled ? TimeSpan.FromSeconds(-1):TimeSpan.FromSeconds(-15));
        FormatCountdown(_duration);

        if (_duration == TimeSpan.Zero)
        {
            _timer.Stop();
        }
    }

    /// <summary>
    /// Stops the countdown without resuming the connection; the null check covers a timer never
    /// started.
    /// </summary>
    public async Task HandleAsync(AbortSnoozeMessage message, CancellationToken cancellationToken)
    {
        _duration = TimeSpan.Zero;
        _timer?.Stop();
            
        await Task.CompletedTask;
    }

    public void Dispose()
    {
        _eventFacade.Unsubscribe(this);
        _duration = TimeSpan.Zero;
    }

    public IspTooltipInformation TooltipInformation
    {
        get => _tooltipInformation;
        set
        {
            Set(ref _tooltipInformation, value);
        }
    }

    /// <summary>
    /// Shows the loading placeholder, then asks the provider to refresh; the loaded result is not
    /// assigned here.
    /// </summary>
    public async Task ToolTipOpening()
    {
        TooltipInformation = IspTooltipInformation.InformationLoading;
        await _ispInformationProvider.UpdateIspInformation(false);
    }

    /// <summary>
    /// Publishes one of three tooltip events depending on whether loading was still running,
    /// succeeded or failed; each is tagged VpnState.Connected.
    /// </summary>
    public void ToolTipClosing()
    {
        if (!TooltipInformation.LoadFinished)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("325goq658", VpnState.Connected)).SafeIgnore();
        }
        else if (TooltipInformation.LoadSuccessful)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("783krxc588", VpnState.Connected)).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new IspInformationTooltipShown("235wka791", VpnState.Connected)).SafeIgnore();
        }
    }
}
