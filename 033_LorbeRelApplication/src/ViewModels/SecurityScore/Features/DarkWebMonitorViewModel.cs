/*
 * Backs the dark web monitor toggle on the security score screen, keeping its availability and
 * on/off state in step with the dark web monitor feature service. Activation reads availability
 * and status, then loads the enabled state without waiting for it; each
 * BreachScannerFeatureStateChanged message loads that state again. ToggleFeature puts the
 * three-state toggle into null while the request runs and ignores clicks until a later
 * enabled-state load writes a bool back. The toggle starts out null, so clicks do nothing until
 * activation has loaded the enabled state at least once.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Application.Core.ViewModels.SecurityScore;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class DarkWebMonitorViewModel : Screen, ISecurityFeatureViewModel,
        IUiEventHandler<BreachScannerFeatureStateChanged>,
        INotificationHandler<BreachScannerFeatureStateChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IDarkWebMonitorSecurityFeature _darkWebMonitorSecurityFeature;
        private bool _featureIsAvailable;
        private bool _featureIsEnabled;
        /// <summary>
        /// Null until the first UpdateIsEnabled, and again while a toggle request is pending;
        /// otherwise it holds the same value as FeatureIsEnabled.
        /// </summary>
        private bool? _darkWebMonitorThreeState;

        public DarkWebMonitorViewModel(
            IDarkWebMonitorSecurityFeature darkWebMonitorSecurityFeature, 
            IEventFacade eventFacade)
        {
            _darkWebMonitorSecurityFeature = darkWebMonitorSecurityFeature;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// SecurityScoreViewModel puts this entry in its always-on protection list and sorts that
        /// list by ascending Order.
        /// </summary>
        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;
        public int Order => 5;

        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set
            {
                if (_featureIsAvailable == value)
                {
                    return;
                }

                _featureIsAvailable = value;
                NotifyOfPropertyChange(nameof(FeatureIsAvailable));
            }
        }

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set
            {
                if (_featureIsEnabled == value)
                {
                    return;
                }

                _featureIsEnabled = value;
                NotifyOfPropertyChange(nameof(FeatureIsEnabled));
            }
        }

        public bool? DarkWebMonitorThreeState
        {
            get => _darkWebMonitorThreeState;
            set
            {
                if (_darkWebMonitorThreeState == value)
                {
                    return;
                }

                _darkWebMonitorThreeState = value;
                NotifyOfPropertyChange(nameof(DarkWebMonitorThreeState));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _darkWebMonitorSecurityFeature.IsAvailable();
            // Awaited only for its effect; its result is discarded, and it finishes before the
            // enabled state is loaded.
            await _darkWebMonitorSecurityFeature.GetStatus();
            // Not awaited, so activation can return before the enabled state arrives, and the
            // toggle stays null and ignores clicks until then.
            UpdateIsEnabled().SafeIgnore();
        }

        public async Task ToggleFeature()
        {
            if (DarkWebMonitorThreeState is null)
            {
                return;
            }

            // The requested state is the opposite of the current one; for example, a current true
            // gives enabled false and publishes the toggled-off event.
            var enabled = !(bool)DarkWebMonitorThreeState;
            if (enabled)
            {
                _eventFacade.Publish(new SecurityScoreDarkWebMonitorToggledOn()).SafeIgnore();
            }
            else
            {
                _eventFacade.Publish(new SecurityScoreDarkWebMonitorToggledOff()).SafeIgnore();
            }

            // Null marks the toggle as pending, and the early return above then drops repeated
            // clicks until UpdateIsEnabled runs again.
            DarkWebMonitorThreeState = null;
            await _darkWebMonitorSecurityFeature.ToggleFeatureStatus(enabled);
            SliderAnalyticClicked(enabled).SafeIgnore();
        }

        public void MoreOptions()
        {
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "more_options_dwm", "security_score")).SafeIgnore();
            _eventFacade.Publish(new SecurityScoreDarkWebMonitorTabClicked()).SafeIgnore();
            // Sent only after both analytics events have been published.
            _eventFacade.PublishOnUIThreadAsync(new DisplayBreachScannerTabMessage());
        }

        /// <summary>
        /// Handles both the UI-event and MediatR notification paths; it ignores the message
        /// contents and asks the feature service again.
        /// </summary>
        public async Task Handle(BreachScannerFeatureStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateIsEnabled();
        }

        private async Task UpdateIsEnabled()
        {
            FeatureIsEnabled = await _darkWebMonitorSecurityFeature.IsEnabled();
            // Copies the value so both properties agree; this is the only place the three-state
            // value becomes non-null.
            DarkWebMonitorThreeState = FeatureIsEnabled;
        }
        private async Task SliderAnalyticClicked(bool enabled)
        {
            // The slider analytics event carries "on" or "off" for the state that was requested,
            // not for a confirmed result.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Slider, "dwm", "security_score", enabled ? "on" : "off"))
                .SafeIgnore();
        }
    }
}
