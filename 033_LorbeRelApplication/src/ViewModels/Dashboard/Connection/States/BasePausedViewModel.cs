/*
 * Drives the paused-connection state, showing a countdown label and offering resume and
 * disconnect. A ConnectionPausedTimeSpan message sets the remaining time and starts a one-second
 * timer. Each tick subtracts a second and rebuilds the translated label until the time reaches
 * zero, and a language change rebuilds the label too. Disconnect can be stopped by the
 * untrusted-Wi-Fi message box when auto-connect would apply; otherwise it publishes
 * AbortPauseRequested. Dispose stops and detaches the timer and removes the language subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Timer = System.Timers.Timer;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Messages.Connection;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public class BasePausedViewModel : Screen, IUiEventHandler<ConnectionPausedTimeSpan>, IUiEventHandler<IpChanged>, ICarryIpIspInfo, IDisposable
    {
        private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
        private readonly IEventFacade _eventFacade;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;
        private readonly ITranslationProvider _translationProvider;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        /// <summary>
        /// Created stopped in the constructor and started only by Handle(ConnectionPausedTimeSpan).
        /// </summary>
        private readonly Timer _timer;

        private string _connectionPausedLabel;
        public string ConnectionPausedLabel
        {
            get => _connectionPausedLabel;
            private set
            {
                if (string.Equals(_connectionPausedLabel, value, StringComparison.Ordinal))
                {
                    return;
                }

                _connectionPausedLabel = value;
                NotifyOfPropertyChange(nameof(ConnectionPausedLabel));
            }
        }

        public IIPAndIspInfo IPAndIspInfo { get; }

        private readonly TimeSpan _updatePeriod = TimeSpan.FromSeconds(1.0);
        /// <summary>
        /// Remaining pause time, set from each pause message and counted down by one _updatePeriod
        /// per tick.
        /// </summary>
        private TimeSpan _timeLeft = TimeSpan.Zero;

        public BasePausedViewModel(IVpnConnectionPauseService vpnConnectionPauseService,
              IEventFacade eventFacade,
              IConnectionPauseTimerService connectionPauseTimerService,
              ITranslationProvider translationProvider,
              IAutoConnectResolver autoConnectResolver,
              IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
              IIPAndIspInfo ipAndIspInfo)
        {
            // Runs while _timeLeft is still zero, so the initial label shows "00:00". Minutes are
            // floored, so 125 seconds gives TotalMinutes 2.08, which shows "02:05". 90 minutes
            // gives "90:00", and more than 99 minutes widens past two digits, as in "125:00".
            ConnectionPausedLabel = TranslationKeys.ConnectionPaused.GetValue($"{Math.Floor(_timeLeft.TotalMinutes):00}:{_timeLeft.Seconds:00}");
            _vpnConnectionPauseService = vpnConnectionPauseService;
            _eventFacade = eventFacade;
            _connectionPauseTimerService = connectionPauseTimerService;
            _translationProvider = translationProvider;
            _autoConnectResolver = autoConnectResolver;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            IPAndIspInfo = ipAndIspInfo;
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

            // System.Timers.Timer repeats by default, so once started it raises Elapsed every
            // second until Stop is called.
            _timer = new Timer(_updatePeriod.TotalMilliseconds);
            _timer.Elapsed += TimerOnTick;
        }

        public Task Handle(IpChanged notification, CancellationToken cancellationToken)
        {
            if (IsActive)
            {
                IPAndIspInfo.UpdateIspInformation(notification.IpInsightsInformation);
            }

            return Task.CompletedTask;
        }

        public Task LoadIpIspInfo(CancellationToken cancellationToken)
        {
            return IPAndIspInfo.LoadIpIspInformation(cancellationToken);
        }

        /// <summary>
        /// Both analytics publishes are started without awaiting. The pause service is told to
        /// resume before the countdown timer stop is awaited.
        /// </summary>
        public async Task Resume()
        {
            _eventFacade.PublishAsync(new DashboardsResumeClicked()).SafeIgnore();
            SendResumeAnalytics().SafeIgnore();

            _vpnConnectionPauseService.Resume();
            await _connectionPauseTimerService.TimerStop();
        }

        public virtual async Task Disconnect()
        {
            NotifyOfDisconnectClick().SafeIgnore();
            
            // The same flag is reused. It ends true only if auto-connect applies and the message
            // box also returns true, and in that case the pause is left running. If
            // ShouldAutoConnect is false, no message box is shown and AbortPauseRequested is
            // published.
            var enableAutoConnect = await _autoConnectResolver.ShouldAutoConnect();
            if (enableAutoConnect)
            {
                enableAutoConnect = await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage();
            }

            if (enableAutoConnect)
            {
                return;
            }

            _eventFacade.PublishAsync(new AbortPauseRequested()).SafeIgnore();
            await Task.CompletedTask;
        }

        public Task Handle(ConnectionPausedTimeSpan message, CancellationToken cancellationToken)
        {
            // Each message replaces the remaining time rather than adding to it. The label is
            // updated at once so it does not wait a second for the first tick.
            _timeLeft = message.TimeLeft;
            UpdateLabel();
            _timer.Start();
            return Task.CompletedTask;
        }

        protected Task NotifyOfDisconnectClick()
        {
            return _eventFacade.PublishAsync(new DashboardsDisconnectClicked());
        }

        private void TimerOnTick(object? sender, EventArgs e)
        {
            // Subtracts only while a full period remains. Example: 3 seconds becomes 2, then 1,
            // then 0, and the third tick also stops the timer.
            if (_timeLeft >= _updatePeriod)
            {
                _timeLeft = _timeLeft.Subtract(_updatePeriod);
                UpdateLabel();
            }

            // Also stops on the first tick when the message carried zero or negative time.
            if (_timeLeft <= TimeSpan.Zero)
            {
                _timer.Stop();
            }
        }

        private void UpdateLabel()
        {
            // Same format as the constructor. It is rebuilt from _timeLeft on each tick and on
            // each language change.
            ConnectionPausedLabel = TranslationKeys.ConnectionPaused.GetValue($"{Math.Floor(_timeLeft.TotalMinutes):00}:{_timeLeft.Seconds:00}");
        }

        private Task SendResumeAnalytics()
        {
            return _eventFacade.PublishAsync(new UiConnectionClicked("dashboard_screen",
                "connect_resume"));
        }

        private void HandleLanguageChanged(object? sender, EventArgs args)
        {
            UpdateLabel();
        }

        /// <summary>
        /// The timer is stopped before its handler is detached and it is disposed. The language
        /// subscription made in the constructor is removed last.
        /// </summary>
        public void Dispose()
        {
            _timer.Stop();
            _timer.Elapsed -= TimerOnTick;
            _timer.Dispose();
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
