/*
 * Represents the dark web monitor onboarding page. The page starts enabled, and when preferences
 * are applied it publishes its current toggle state as an event for other code to act on.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using LorbeRel.Application.Messages.Onboarding;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.OnboardingV2.Pages
{
    public class DarkWebMonitorViewModel : Screen, IOnboardingPage, IAcceptAware
    {
        private readonly IEventFacade _eventFacade;
        private bool _isEnabled;

        public OnboardingFeature Feature => OnboardingFeature.DarkWebMonitor;

        public string Title => nameof(DarkWebMonitorViewModel);

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                NotifyOfPropertyChange(nameof(IsEnabled));
            }
        }

        public DarkWebMonitorViewModel(IEventFacade eventFacade) 
        {
            _eventFacade = eventFacade;
            // Set on the field, so no change notification is raised during construction.
            _isEnabled = true;
        }

        /// <summary>
        /// Publishes in both states, so an off toggle is reported as well as an on one.
        /// </summary>
        public Task ApplyFeaturePreferences() =>
            _eventFacade.PublishAsync(new OnboardingDarkWebMonitorToggled(IsEnabled));
    }
}
