/*
 * Backs the promotional onboarding screen, which offers two external app links and finishes
 * onboarding. Features arrive through an ExpressOnboardingCompleted message and are stored for two
 * uses. The first is the auto-connect check on activation, which picks the close-button visibility
 * and the primary label. The second is the final save. Each link command publishes a click event,
 * awaits a navigation analytics event, then asks remote configuration for the URL and opens it in
 * the browser. Save reports a finish click, closes the screen, marks onboarding completed and
 * persists the stored features, in that order.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Enums;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Onboarding
{
    public class OnboardingPromotionalViewModel : Screen,
        ISubscribedEventHandler<ExpressOnboardingCompleted>
    {
        /// <summary>
        /// Has no initial value and holds null until Handle stores a message's features.
        /// </summary>
        private IEnumerable<IOnboardingFeature> _features;
        private readonly IEventFacade _eventFacade;
        private readonly IRemoteConfigSettingsManager _settings;
        private readonly IOnboardingManager _onboardingManager;
        private readonly IBrowser _browser;
        private bool _isCloseButtonVisible;
        private string _primaryButtonText;
        private string _primaryButtonAction;

        public OnboardingPromotionalViewModel(IEventFacade eventFacade,
            IRemoteConfigSettingsManager settings,
            IOnboardingManager onboardingManager,
            IBrowser browser)
        {
            _eventFacade = eventFacade;
            _settings = settings;
            _onboardingManager = onboardingManager;
            _browser = browser;
        }

        public bool IsCloseButtonVisible
        {
            get => _isCloseButtonVisible;
            private set
            {
                if (_isCloseButtonVisible == value)
                {
                    return;
                }

                _isCloseButtonVisible = value;
                NotifyOfPropertyChange(nameof(IsCloseButtonVisible));
            }
        }

        public string PrimaryButtonText
        {
            get => _primaryButtonText;
            private set
            {
                if (string.Equals(_primaryButtonText, value))
                {
                    return;
                }

                _primaryButtonText = value;
                NotifyOfPropertyChange(nameof(PrimaryButtonText));
            }
        }

        public string PrimaryButtonAction
        {
            get => _primaryButtonAction;
            private set
            {
                if (string.Equals(_primaryButtonAction, value))
                {
                    return;
                }

                _primaryButtonAction = value;
                NotifyOfPropertyChange(nameof(PrimaryButtonAction));
            }
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The close button shows when auto-connect is not enabled among the received features,
            // and the primary label is then the failed one.
            IsCloseButtonVisible = !_onboardingManager.IsAutoConnectEnabled(_features);

            PrimaryButtonText = IsCloseButtonVisible
                ? nameof(TranslationKeys.PromotionalOnboardingPageFailedNextButton).GetValue()
                : nameof(TranslationKeys.PromotionalOnboardingPageNextButton).GetValue();
            // Holds the name of the Save method, not a translated label.
            PrimaryButtonAction = nameof(Save);

            // Not awaited. The empty third argument differs from the link analytics events, which
            // pass this page's name.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "download_apps_promotion", "")).SafeIgnore();

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task OpenRalreRaUrl()
        {
            // The click event is not awaited, but the analytics event is, so the browser opens
            // only after that publish completes.
            _eventFacade.Publish(new PromotionalOnboardingRalreRaLinkClicked()).SafeIgnore();
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Navigation, "activate_ralrera", "download_apps_promotion"));

            // The download URL is requested from remote configuration on every click, before the
            // browser is asked to open it.
            await _browser.Open(await _settings.GetRalreRaDownloadUrl());
        }

        public async Task OpenEvriLixUrl()
        {
            _eventFacade.Publish(new PromotionalOnboardingEvriLixLinkClicked()).SafeIgnore();
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Navigation, "activate_evrilix", "download_apps_promotion"));

            // Follows the same sequence as the other link, with its own click event, analytics
            // name and cloud URL setting.
            await _browser.Open(await _settings.GetEvriLixCloudUrl());
        }

        public async Task Save()
        {
            await CloseAndSave();
        }

        private async Task CloseAndSave()
        {
            // The finish click is reported before closing. After that, the close, the completion
            // flag and the save run strictly in order.
            _eventFacade.Publish(new OnboardingFinishClicked()).SafeIgnore();
            
            await TryCloseAsync();
            _onboardingManager.SetOnboardingAsCompleted();
            await _onboardingManager.SaveSettings(_features);
        }

        public Task Handle(ExpressOnboardingCompleted message, CancellationToken cancellationToken)
        {
            // Replaces the stored list, and later activation and save use it.
            _features = message.Features;
            return Task.CompletedTask;
        }
    }
}
