/*
 * Represents the Meshnet onboarding page as a toggle that starts on. When preferences are applied,
 * it starts Meshnet through the state controller only if the toggle is still enabled.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.OnboardingV2.Pages
{
    public class MeshnetOnboardingViewModel : Screen, IOnboardingPage, IAcceptAware
    {
        private readonly IMeshnetStateController _meshnetStateController;
        private bool _isEnabled;

        public OnboardingFeature Feature => OnboardingFeature.Meshnet;

        public string Title => nameof(MeshnetOnboardingViewModel);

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

        public MeshnetOnboardingViewModel(IMeshnetStateController meshnetStateController) 
        {
            _meshnetStateController = meshnetStateController;
            // Goes through the setter. Because the field begins false, a change notification is
            // raised here.
            IsEnabled = true;
        }

        public async Task ApplyFeaturePreferences()
        {
            // When disabled, no call is made to the state controller at all.
            if (IsEnabled)
            {
                await _meshnetStateController.Start(true, "");
            }
        }
    }
}
