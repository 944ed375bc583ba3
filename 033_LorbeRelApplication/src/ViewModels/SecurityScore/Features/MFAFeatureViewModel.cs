/*
 * Drives the multi-factor authentication card of the security score screen. It has no toggle:
 * availability is queried on activation, and the enabled flag is set only from
 * MFAFeatureStateChanged messages. Activation and the setup click both ask the feature to refresh
 * the MFA status. OpenMFALink records the click and starts the feature's setup link.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using System;
using LorbeRel.Application.Core.ViewModels.SecurityScore;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class MFAFeatureViewModel : Screen, ISecurityFeatureViewModel, IUiEventHandler<MFAFeatureStateChanged>
    {
        private readonly IMFASecurityFeature _mfaSecurityFeature;
        private readonly IEventFacade _eventFacade;
        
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

        public MFAFeatureViewModel(
            IMFASecurityFeature mfaSecurityFeature,
            IEventFacade eventFacade)
        {
            _mfaSecurityFeature = mfaSecurityFeature;
            _eventFacade = eventFacade;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _mfaSecurityFeature.IsAvailable();
            // Not awaited, so FeatureIsEnabled keeps its previous value, false at first, until
            // Handle receives a state message.
            _mfaSecurityFeature.AskToRefreshMFAStatus().SafeIgnore();
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;
        
        public int Order => 6;

        public Task Handle(MFAFeatureStateChanged message, CancellationToken cancellationToken)
        {
            // Takes the value straight from the message without querying the feature.
            FeatureIsEnabled = message.IsEnabled;
            return Task.CompletedTask;
        }

        public async Task OpenMFALink()
        {
            _eventFacade.Publish(new SecurityScoreSetupMFAClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Clickable, "mfa", "security_score", "Set up")).SafeIgnore();
            // The refresh and the link opening are both fire-and-forget, so neither failure
            // reaches the caller. The returned task completes one second after they start,
            // whatever their outcome.
            _mfaSecurityFeature.AskToRefreshMFAStatus().SafeIgnore();
            _mfaSecurityFeature.OpenMFALink(MFADeepLinkType.MFA).SafeIgnore();
            await Task.Delay(1000);
        }
    }
}
