/*
 * Onboarding option that writes the internet kill switch setting, and publishes
 * VpnSettingsSavingFailed when the settings manager reports failure.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Onboarding;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Features
{
    public class KillSwitchOnboardingFeature : IOnboardingFeature
    {
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IEventFacade _eventFacade;

        public KillSwitchOnboardingFeature(IKillSwitchSettingsManager killSwitchSettingsManager, IEventFacade eventFacade)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _eventFacade = eventFacade;
            Weight = 1;
            IsEnabled = true;
        }

        public int Weight { get; }
        /// <summary>
        /// Defaults to false, and Save always writes it, so an unchecked option switches the kill
        /// switch off rather than leaving it unchanged.
        /// </summary>
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; }

        public async Task Save()
        {
            // The manager call is awaited and returns a success flag; false leads to the failure
            // event.
            if (!await _killSwitchSettingsManager.SetInternetKillSwitch(IsChecked))
            {
                await _eventFacade.Publish(new VpnSettingsSavingFailed());
            }
        }
    }
}
