/*
 * Decides at startup whether to show onboarding and which version, and navigates there. Checks run
 * in a fixed order: the skip launch argument, then the new onboarding, then the old one. Initiate
 * returns true only when it navigated to an onboarding screen.
 */
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingInitializer : IOnboardingInitializer
    {
        private readonly INavigationService _navigationService;
        private readonly IOnboardingVisibilityConfigurator _onboardingVisibilityConfigurator;
        private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
        private readonly IAppSettingsManager _settingsManager;

        public OnboardingInitializer(
            INavigationService navigationService,
            IOnboardingVisibilityConfigurator onboardingVisibilityConfigurator,
            IStartupArgumentsAccessor startupArgumentsAccessor,
            IAppSettingsManager settingsManager)
        {
            _navigationService = navigationService;
            _onboardingVisibilityConfigurator = onboardingVisibilityConfigurator;
            _startupArgumentsAccessor = startupArgumentsAccessor;
            _settingsManager = settingsManager;
        }

        public async Task<bool> Initiate()
        {
            if (_startupArgumentsAccessor.InitialLaunchArguments.SkipOnboarding)
            {
                // Skipping still records onboarding as completed in settings, so it is saved as
                // done; no navigation happens and false is returned.
                _settingsManager.Save(settings => settings.OnboardingCompleted = true);

                return false;
            }

            // The new onboarding is checked first, so when both versions qualify the new one wins.
            if (await _onboardingVisibilityConfigurator.ShouldShowNewOnboarding())
            {
                await _navigationService.NavigateTo(nameof(ViewModels.OnboardingV2.OnboardingConductorViewModel));

                return true;
            }

            if (_onboardingVisibilityConfigurator.ShouldShowOldOnboarding())
            {
                await _navigationService.NavigateTo(nameof(ViewModels.Onboarding.ExpressOnboardingViewModel));

                return true;
            }

            // Neither version applies, so the caller proceeds as if onboarding was not started.
            return false;
        }
    }
}
