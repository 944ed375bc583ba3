/*
 * Onboarding option that stores the chosen auto-connect types through the persisted settings, and
 * publishes VpnSettingsSavingFailed when the store reports failure.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Features
{
    public class AutoConnectOnboardingFeature : IOnboardingFeature
    {
        private readonly IAutoConnectPersistedSettings _autoConnectSettings;
        private readonly IEventFacade _eventFacade;

        public AutoConnectOnboardingFeature(IAutoConnectPersistedSettings autoConnectSettings, IEventFacade eventFacade)
        {
            _autoConnectSettings = autoConnectSettings;
            _eventFacade = eventFacade;
            // Items starts empty; callers fill it before Save, which writes the list as it stands,
            // an empty one included.
            Items = new List<AutoConnectType>();
            Weight = 1;
            IsChecked = false;
            IsEnabled = true;
        }

        public int Weight { get; }
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; }
        public List<AutoConnectType> Items { get; set; }

        /// <summary>
        /// Save does not read IsChecked. The settings call returns false on failure, and that is
        /// turned into a VpnSettingsSavingFailed event instead of an exception.
        /// </summary>
        public async Task Save()
        {
            if (!_autoConnectSettings.SetSelectedAutoConnectTypes(Items.ToArray()))
            {
                await _eventFacade.Publish(new VpnSettingsSavingFailed());
            }
        }
    }
}
