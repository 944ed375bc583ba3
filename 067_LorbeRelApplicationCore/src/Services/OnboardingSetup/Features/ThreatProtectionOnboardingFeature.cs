/*
 * Onboarding option that starts threat protection when checked, records that its intro was shown,
 * and reports the outcome as events. Before starting, it asks the Firefox demander whether Firefox
 * must be closed, so a successful start can be followed by FirefoxProcessFound. A failed start
 * publishes ThreatProtectionSavingFailed instead. Its weight is 0 while the other options here use
 * 1, which puts it in its own batch when OnboardingManager saves by weight.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Application.Core.Services.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using ThreatProtectionSavingFailed = BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding.ThreatProtectionSavingFailed;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Features
{
    public class ThreatProtectionOnboardingFeature : IOnboardingFeature
    {
        private readonly IThreatProtectionInitiator _threatProtectionInitiator;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly FirefoxClosedDemander _demander;

        public ThreatProtectionOnboardingFeature(IThreatProtectionInitiator threatProtectionInitiator, IOnboardingAntivirusDetector onboardingAntivirusDetector, IAppSettingsManager appSettingsManager, IEventFacade eventFacade, FirefoxClosedDemander demander)
        {
            _threatProtectionInitiator = threatProtectionInitiator;
            _appSettingsManager = appSettingsManager;
            _eventFacade = eventFacade;
            _demander = demander;
            Weight = 0;
            // The option is disabled when an interfering antivirus is detected; the check runs
            // only here, at construction.
            IsEnabled = !onboardingAntivirusDetector.IsInterferingAntivirusInstalled();
        }

        public int Weight { get; }
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; }

        public async Task Save()
        {
            if (IsChecked)
            {
                await Start();
                // This runs after Start whatever the result, so the intro flag is set even when
                // starting failed. An unchecked option changes nothing at all.
                _appSettingsManager.Save(x => x.ThreatProtectionIntroShowed = true);
            }
        }

        private async Task Start()
        {
            // Queried before Start, so the Firefox state is the one from just before protection
            // begins.
            var demand = await _demander.QueryDemandApplies();
            var isFirefoxOpened = demand == DemandType.CloseFirefox;
            var result = await _threatProtectionInitiator.Start(true, true);
            if (result)
            {
                if (isFirefoxOpened)
                {
                    await _eventFacade.Publish(new FirefoxProcessFound());
                }
            }
            else
            {
                await _eventFacade.Publish(new ThreatProtectionSavingFailed());
            }
        }
    }
}
