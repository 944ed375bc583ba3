/*
 * Older speed-rating popup. RequestFeedback shows it for a server and starts an auto-ignore
 * countdown. It closes by a star click, by Close or by Ignore, and each path sends its own
 * analytics notifications before DoClose. FadeToVisible marks the popup as open, and Close and
 * Ignore do nothing once it is cleared. The countdown restarts whenever the pointer enters a star,
 * so a user hovering over the stars is not ignored. The tooltip members satisfy ITooltippable with
 * empty behavior.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.ServerSpeedRating;
using LorbeRel.Core.Models.UserFeedback;
using Action = System.Action;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback
{
    [Obsolete("Delete after REDESIGN")]
    public class UserFeedbackViewModel : Screen, ITooltippable
    {
        private readonly IMessagingBus _messagingBus;
        public const int RatingElementCount = 5;
        /// <summary>
        /// Seconds the popup may stay without a hover before the countdown calls Ignore.
        /// </summary>
        public const int RatingIgnoreDelay = 25;

        private string _serverDomainName;
        private bool _fadeToVisible;
        private DateTime _timeShown;
        private bool _isVisible;

        public bool AskFeedback { get; set; }

        public ObservableCollection<RatingElementViewModel> StarList { get; set; }

        /// <summary>
        /// A public field, raised by DoClose on every close path.
        /// </summary>
        public EventHandler ClosedEventHandler;

        public bool FadeToVisible
        {
            get => _fadeToVisible;
            set => Set(ref _fadeToVisible, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => Set(ref _isVisible, value);
        }
        public UserFeedbackViewModel(IMessagingBus messagingBus)
        {
            _messagingBus = messagingBus;
            StarList = new ObservableCollection<RatingElementViewModel>();

            for (var i = 1; i <= RatingElementCount; i++)
            {
                StarList.Add(new RatingElementViewModel { Index = i, UserFeedbackRatingElementAutomationId = $"UserFeedbackRatingElement{i}_unmarked" });
            }

            RatingElementViewModel.MouseEntered += OnMouseEnterRatingElement;
            RatingElementViewModel.MouseLeft += OnMouseLeaveRatingElement;
            RatingElementViewModel.MouseClicked += (sender, args) => OnClick(args.RatingIndex);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _messagingBus.RaiseEvent(new ServerSpeedRatingShownNotification());
            await base.OnActivateAsync(cancellationToken);
        }

        public void OnMouseEnterRatingElement(object sender, RatingElementEventArgs eventArgs)
        {
            ResetDelay();
            // Highlights only the first RatingIndex elements and clears none;
            // OnMouseLeaveRatingElement is what clears every element.
            for (var j = 0; j < eventArgs.RatingIndex; j++)
            {
                StarList[j].RatingElement_OnHover = true;
            }
        }

        public void OnMouseLeaveRatingElement(object sender, RatingElementEventArgs eventArgs)
        {
            foreach (var ratingElement in StarList)
            {
                ratingElement.RatingElement_OnHover = false;
            }
        }

        public void Close()
        {
            // Skipped when the popup is already closed, so a repeated Close sends no second
            // dismissal.
            if (!FadeToVisible)
            {
                return;
            }

            _messagingBus.RaiseEvent(new ServerSpeedRatingDismissedNotification());
            _messagingBus.RaiseEvent(new RateSpeedClosedNotification(AnalyticsParameters.FormatServerName(_serverDomainName)));
            DoClose();
        }

        public void RequestFeedback(string serverDomainName)
        {
            // A request while the popup is shown is dropped, and the first server name is kept.
            // IsVisible is never reset, so a closed popup is told apart by FadeToVisible, which
            // closing clears.
            if (IsVisible && FadeToVisible)
            {
                return;
            }

            _messagingBus.RaiseEvent(new RateSpeedShownNotification(AnalyticsParameters.FormatServerName(serverDomainName)));
            IsVisible = true;
            FadeToVisible = true;
            _serverDomainName = serverDomainName;
            StartDelay(RatingIgnoreDelay);
        }

        public void Ignore()
        {
            if (!FadeToVisible)
            {
                return;
            }

            _messagingBus.RaiseEvent(new RateSpeedIgnoredNotification(AnalyticsParameters.FormatServerName(_serverDomainName)));
            DoClose();
        }

        private void DoClose()
        {
            // FadeToVisible is cleared last, after ClosedEventHandler runs, so handlers still see
            // the popup as open.
            AskFeedback = false;
            ClosedEventHandler?.Invoke(this, new EventArgs());
            FadeToVisible = false;
        }

        private void StartDelay(int seconds)
        {
            _timeShown = DateTime.Now;
            // The timer ticks every 5 seconds and calls Ignore on the first tick where more than
            // the given seconds have passed since _timeShown. With 25 and no hover, it fires at
            // about the 30-second tick, and a hover at 20 seconds pushes it to about the 50-second
            // tick.
            var timer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(5),
                IsEnabled = true
            };
            timer.Start();
            timer.Tick += (s, a) =>
            {
                // _timeShown is a shared field, so a later RequestFeedback or hover also postpones
                // timers started earlier.
                if (DateTime.Now - _timeShown > TimeSpan.FromSeconds(seconds))
                {
                    // The timer stops before Ignore runs, and Ignore does nothing if a click or
                    // Close has already closed the popup.
                    timer.Stop();
                    timer.IsEnabled = false;
                    Ignore();
                }
            };
        }

        private void ResetDelay()
        {
            _timeShown = DateTime.Now;
        }

        private void OnClick(int count)
        {
            // Unlike Close and Ignore, a click is not gated on FadeToVisible.
            _messagingBus.RaiseEvent(new ServerSpeedRatingRatedNotification(count, _serverDomainName));
            _messagingBus.RaiseEvent(new RateSpeedRatedNotification(count, AnalyticsParameters.FormatServerName(_serverDomainName)));
            DoClose();
        }

        public IspTooltipInformation TooltipInformation { get; set; }
        public bool TooltipEnabled { get; set; }

        /// <summary>
        /// No-op tooltip hook that completes at once.
        /// </summary>
        public Task ToolTipOpening()
        {
            return Task.CompletedTask;
        }

        public void ToolTipClosing()
        {
        }
    }
}
