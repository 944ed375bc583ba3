/*
 * Provides the web protection page of the security score wizard, which offers to turn the feature
 * on. Activation logs a screen-open event and loads the current enabled state. After that,
 * WebProtectionStateHaveChanged messages keep it current: in-progress states only set IsBusy, and
 * every other state goes through UpdateUI. UpdateUI sets the enabled, hidden and busy flags
 * together and publishes WizardUpdateUi. TurnOn and Enable send the request without updating the
 * UI themselves, so the visible state changes only when a state message arrives.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using MediatR;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard
{
    public class WebProtectionWizardViewModel
        : BaseWizardViewModel,
            IWizardPageViewModel,
            IUiEventHandler<WebProtectionStateHaveChanged>,
            INotificationHandler<WebProtectionStateHaveChanged>
    {
        private readonly IWebProtectionSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        private bool _featureIsEnabled;
        private bool _isBusy;
        private bool _isHidden;

        public WebProtectionWizardViewModel(
            IEventFacade eventFacade,
            IWebProtectionSecurityFeature securityFeature)
        {
            _eventFacade = eventFacade;
            _securityFeature = securityFeature;
        }

        /// <summary>
        /// The page-ordering value overridden from BaseWizardViewModel.
        /// </summary>
        public override int Order => 3;
        /// <summary>
        /// Both button labels look up their translation on every read, so they follow the current
        /// language.
        /// </summary>
        public string PrimaryButtonTextLabel => TranslationKeys.button_text_turn_on.GetValue();
        public string SecondaryButtonTextLabel => TranslationKeys.button_text_not_now.GetValue();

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

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (_isHidden == value)
                {
                    return;
                }

                _isHidden = value;
                NotifyOfPropertyChange(nameof(IsHidden));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _eventFacade.Publish(
                    new AnalyticsEvent(
                        UIAnalyticItemType.ScreenOpen,
                        "web_protection_wizard"))
                .SafeIgnore();
            bool isEnabled = await _securityFeature.IsEnabled();
            UpdateUI(isEnabled);
        }

        /// <summary>
        /// Asks the feature service on each call; nothing is cached.
        /// </summary>
        public override async Task<bool> FeatureIsAvailable()
        {
            return await _securityFeature.IsAvailable();
        }

        public async Task TurnOn()
        {
            // Both events are published before the request is awaited, so the click is recorded
            // even if TurnOn fails.
            _eventFacade.Publish(new SecurityScoreWizardEnableWebProtectionClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "turn_on_web_protection", "web_protection_wizard")).SafeIgnore();
            // Nothing is updated here; FeatureIsEnabled, IsHidden and IsBusy change only when a
            // WebProtectionStateHaveChanged message arrives.
            await _securityFeature.TurnOn();
        }

        public async Task Enable()
        {
            // Same path as TurnOn, including both analytics events.
            await TurnOn();
        }

        public async Task Handle(WebProtectionStateHaveChanged message, CancellationToken cancellationToken)
        {
            // Transitional states only mark the page busy and return, so FeatureIsEnabled and
            // IsHidden keep their earlier values.
            if (message.State is ThreatProtectionFeatureState.EnableInProgress
                or ThreatProtectionFeatureState.DisableInProgress)
            {
                IsBusy = true;
                return;
            }

            // Only Enabled counts as on; any other final state, such as Disabled, gives false,
            // which shows the page and clears busy.
            UpdateUI(message.State == ThreatProtectionFeatureState.Enabled);
            await Task.CompletedTask;
        }

        private void UpdateUI(bool isEnabled)
        {
            FeatureIsEnabled = isEnabled;
            // The page is hidden exactly when the feature is enabled.
            IsHidden = FeatureIsEnabled;
            IsBusy = false;
            // Published on the UI thread after every update; the task is not awaited.
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
        }
    }
}
