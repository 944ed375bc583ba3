/*
 * Backs the final express-onboarding screen. It keeps the feature list delivered by an
 * ExpressOnboardingCompleted message. On activation it uses that list to decide whether the close
 * button shows and which label the primary button carries. Save and Close share one path that
 * closes the screen, marks onboarding completed and hands the same list to the onboarding manager.
 * Handle must run before activation for the auto-connect check to see received features; until
 * then an empty list is checked.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Enums;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Onboarding
{
    public class ExpressOnboardingFinishedViewModel : Screen,
        ISubscribedEventHandler<ExpressOnboardingCompleted>
    {
        /// <summary>
        /// Starts empty, so activating or saving before any message arrives works on an empty list.
        /// </summary>
        private IEnumerable<IOnboardingFeature> _features = new List<IOnboardingFeature>();
        private readonly IOnboardingManager _onboardingManager;
        private readonly IEventFacade _eventFacade;
        private bool _isCloseButtonVisible;
        private string _primaryButtonText = string.Empty;
        private string _primaryButtonAction = string.Empty;
        private const string AnalyticsItemName = "finish_onboarding";

        public ExpressOnboardingFinishedViewModel(IOnboardingManager onboardingManager,
            IEventFacade eventFacade)
        {
            _onboardingManager = onboardingManager;
            _eventFacade = eventFacade;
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

        public async Task Save()
        {
            await CloseAndSave();
        }

        public async Task Close()
        {
            await CloseAndSave();
        }

        private async Task CloseAndSave()
        {
            // The screen is closed first, and only then is the completion flag set and the feature
            // list saved.
            await TryCloseAsync();
            _onboardingManager.SetOnboardingAsCompleted();
            await _onboardingManager.SaveSettings(_features);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // If auto-connect is not enabled among the features, the close button shows and the
            // primary label becomes the retry text. Otherwise the final-page text is used.
            IsCloseButtonVisible = !_onboardingManager.IsAutoConnectEnabled(_features);

            PrimaryButtonText = IsCloseButtonVisible
                ? nameof(TranslationKeys.UiOnboardingSecondPageRetryButton).GetValue()
                : nameof(TranslationKeys.UiOnboardingFinalPageButton).GetValue();
            // Holds the name of the Save method, not a translated label.
            PrimaryButtonAction = nameof(Save);

            // Publishing is handed to SafeIgnore instead of being awaited, so activation continues
            // without waiting for the analytics event.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, AnalyticsItemName, "map"))
                .SafeIgnore();
            
            return base.OnActivateAsync(cancellationToken);
        }

        public Task Handle(ExpressOnboardingCompleted message, CancellationToken cancellationToken)
        {
            // Replaces the stored list, and the next activation or save uses it.
            _features = message.Features;
            return Task.CompletedTask;
        }
    }
}
