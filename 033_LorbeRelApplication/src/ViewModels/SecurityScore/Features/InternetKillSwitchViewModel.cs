/*
 * Drives the internet kill switch card of the security score screen. Availability and enabled
 * state are both queried from the feature: on activation, and for the enabled state, again on
 * every InternetKillSwitchFeatureStateChanged message. Turning the switch on first needs a
 * confirmation dialog, and turning it off does not. FeatureIsEnabled is never set by the toggle
 * itself, only by the refresh that follows a state message or activation.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Application.Core.ViewModels.SecurityScore;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class InternetKillSwitchViewModel : Screen, ISecurityFeatureViewModel, IUiEventHandler<InternetKillSwitchFeatureStateChanged>
    {
        private readonly IInternetKillSwitchSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        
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

        public InternetKillSwitchViewModel(
            IInternetKillSwitchSecurityFeature securityFeature,
            IEventFacade eventFacade, 
            IMessageBoxesHandler messageBoxesHandler)
        {
            _securityFeature = securityFeature;
            _eventFacade = eventFacade;
            _messageBoxesHandler = messageBoxesHandler;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            // Not awaited, so activation finishes before the enabled state is known.
            // FeatureIsEnabled updates whenever the query completes.
            UpdateIsEnabled().SafeIgnore();
        }

        public FeatureGroup Group => FeatureGroup.NetworkSecurity;
        
        public int Order => 2;

        public async Task ToggleFeature()
        {
            // The direction comes from the last queried enabled state. There is no busy state, so
            // repeated clicks before a refresh all take the same branch.
            if (FeatureIsEnabled == false)
            {
                // Published before the dialog, so this event is sent even when the user then
                // cancels.
                _eventFacade.Publish(new SecurityScoreInternetKillSwitchToggledOn()).SafeIgnore();

                // A cancel, or a dialog that returns no result, stops here with no analytics and
                // no call to the feature.
                if (await KillSwitchPreferenceConfirmed() == false)
                {
                    return;
                }

                SliderAnalyticClicked(true).SafeIgnore();
                await _securityFeature.ToggleFeatureStatus(true);
            }
            else
            {
                _eventFacade.Publish(new SecurityScoreInternetKillSwitchToggledOff()).SafeIgnore();
                SliderAnalyticClicked(false).SafeIgnore();
                await _securityFeature.ToggleFeatureStatus(false);
            }
        }

        public void MoreOptions()
        {
            _eventFacade.Publish(new SecurityScoreKillSwitchSettingsClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Default, "more_options_internet_kill_switch", "security_score"))
                .SafeIgnore();
            // Opens the kill switch settings page with an empty string as the second argument.
            _eventFacade.PublishOnUIThreadAsync(new OpenSettings(SettingType.KillSwitch, string.Empty));
        }

        public async Task Handle(InternetKillSwitchFeatureStateChanged message, CancellationToken cancellationToken)
        {
            // The message's contents are not read; the enabled state is re-queried from the
            // feature.
            UpdateIsEnabled().SafeIgnore();
            await Task.CompletedTask;
        }

        private async Task<bool> KillSwitchPreferenceConfirmed()
        {
            // The dialog result is a nullable bool. GetValueOrDefault(false) makes null count as
            // not confirmed, so only an explicit true turns the switch on.
            return (await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.KillSwitchModalTitle.GetValue(),
                TranslationKeys.KillSwitchModalText.GetValue(),
                TranslationKeys.OkButton.GetValue(),
                TranslationKeys.CancelButton.GetValue())).GetValueOrDefault(false);
        }

        private async Task UpdateIsEnabled()
        {
            // Called fire-and-forget from both activation and Handle. If two calls overlap,
            // whichever query completes last sets the property.
            FeatureIsEnabled = await _securityFeature.IsEnabled();
        }

        private async Task SliderAnalyticClicked(bool enabled)
        {
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "internet_kill_switch", "security_score",
                enabled ? "on" : "off")).SafeIgnore();
        }
    }
}
