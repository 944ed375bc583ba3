/*
 * Drives the web protection card of the security score screen. Availability is queried when the
 * screen activates and again on every ThreatProtectionAvailabilityChanged message. The on or off
 * state starts as off and then follows WebProtectionStateHaveChanged messages; it is never queried
 * directly. ToggleFeature publishes interaction and analytics events, then asks the feature to
 * turn on or off. The visible state changes only when the resulting state message arrives. A null
 * three-state value marks a transition in progress, and during it toggling is ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Melranex.Logging.Abstractions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using LorbeRel.Core.Messages.ThreatProtection.InteractionEvents;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class WebProtectionScoreViewModel : Screen, ISecurityFeatureViewModel,
        IUiEventHandler<WebProtectionStateHaveChanged>,
        IEventHandler<ThreatProtectionAvailabilityChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IWebProtectionSecurityFeature _securityFeature;

        /// <summary>
        /// As with the other properties here, an equal value returns early, so no change
        /// notification is raised.
        /// </summary>
        private bool _featureIsAvailable;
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

        private bool _featureIsEnabled;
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

        /// <summary>
        /// True means on and false means off. Null means a TurningOn or TurningOff state was
        /// reported. ToggleFeature branches on this value rather than on FeatureIsEnabled.
        /// </summary>
        private bool? _webProtectionThreeState;
        public bool? WebProtectionThreeState
        {
            get => _webProtectionThreeState;
            set
            {
                if (_webProtectionThreeState == value)
                {
                    return;
                }

                _webProtectionThreeState = value;
                NotifyOfPropertyChange(nameof(WebProtectionThreeState));
            }
        }

        public WebProtectionScoreViewModel(
            IEventFacade eventFacade,
            IWebProtectionSecurityFeature securityFeature)
        {
            _eventFacade = eventFacade;
            _securityFeature = securityFeature;
            // Starts both properties at false, so the card reads off until the first state
            // message.
            UpdateFeatureIsEnabled(false);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Refreshed on each activation, because availability can change while the screen is
            // not shown.
            FeatureIsAvailable = await _securityFeature.IsAvailable();
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;
        public int Order => 3;

        public async Task ToggleFeature()
        {
            // A click while a transition is in progress is dropped. Nothing is published and the
            // feature is not called.
            if (WebProtectionThreeState is null)
            {
                return;
            }

            // False turns the feature on, and true turns it off. The three-state value is left as
            // it is here and is updated only when Handle receives the feature's next state.
            if (WebProtectionThreeState == false)
            {
                _eventFacade.Publish(new SecurityScoreWebProtectionToggledOn()).SafeIgnore();
                // Analytics are published without await, so TurnOn or TurnOff starts without
                // waiting for them.
                SliderAnalyticClicked(true);
                await _securityFeature.TurnOn();
            }
            else
            {
                _eventFacade.Publish(new SecurityScoreWebProtectionToggledOff()).SafeIgnore();
                SliderAnalyticClicked(false);
                await _securityFeature.TurnOff();
            }
        }

        public void MoreOptions()
        {
            // The analytics event is published before the interaction event. The tab request task
            // is neither awaited nor passed to SafeIgnore.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Default, "more_options_web_protection", "security_score"))
                .SafeIgnore();
            _eventFacade.Publish(new SecurityScoreTPWebProtectionClicked()).SafeIgnore();
            _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionWebTab());
        }

        public async Task Handle(WebProtectionStateHaveChanged message, CancellationToken cancellationToken)
        {
            // Transitional states set only the three-state value to null, and FeatureIsEnabled
            // keeps its prior value. For example, Off, then TurningOn, then On gives false/false,
            // then false/null, then true/true.
            if (message.State is ThreatProtectionFeatureState.TurningOn or ThreatProtectionFeatureState.TurningOff)
            {
                UpdateWebProtectionIsBusy();
                return;
            }

            // Every state except On, including any state other than the two transitional ones, is
            // shown as off.
            UpdateFeatureIsEnabled(message.State == ThreatProtectionFeatureState.On);
            await Task.CompletedTask;
        }

        public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Ignores what the message carries and asks the feature for availability again.
            FeatureIsAvailable = await _securityFeature.IsAvailable();
        }

        private void UpdateWebProtectionIsBusy()
        {
            WebProtectionThreeState = null;
        }

        /// <summary>
        /// Sets both properties together, so the three-state value leaves null only through a
        /// settled state message.
        /// </summary>
        private void UpdateFeatureIsEnabled(bool isEnabled)
        {
            FeatureIsEnabled = isEnabled;
            WebProtectionThreeState = isEnabled;
        }

        private void SliderAnalyticClicked(bool enabled)
        {
            // The last argument is "on" or "off" to match the direction the user chose.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "web_protection", "security_score",
                enabled ? "on" : "off")).SafeIgnore();
        }
    }
}
