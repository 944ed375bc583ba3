/*
 * Onboarding option that turns quick connect on or off through the auto-connect-on-startup
 * manager, and publishes VpnSettingsSavingFailed when that call reports failure.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Onboarding;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Features
{
    public class QuickConnectOnboardingFeature : IOnboardingFeature
    {
        private readonly IAutoConnectOnStartupManager _autoConnectOnStartupManager;
        private readonly IEventFacade _eventFacade;

        public QuickConnectOnboardingFeature(IAutoConnectOnStartupManager autoConnectOnStartupManager, IEventFacade eventFacade)
        {
            _autoConnectOnStartupManager = autoConnectOnStartupManager;
            _eventFacade = eventFacade;
            Weight = 1;
            IsChecked = false;
            IsEnabled = true;
        }

        public int Weight { get; }

        public async Task Save()
        {
            // ToggleQuickConnect is synchronous and receives the checkbox value directly. Saving
            // with IsChecked false therefore switches quick connect off, and a false return means
            // the change failed.
            if (!_autoConnectOnStartupManager.ToggleQuickConnect(IsChecked))
            {
                await _eventFacade.Publish(new VpnSettingsSavingFailed());
            }
        }

        public bool IsChecked { get; set; }
        public bool IsEnabled { get; }
    }
}
