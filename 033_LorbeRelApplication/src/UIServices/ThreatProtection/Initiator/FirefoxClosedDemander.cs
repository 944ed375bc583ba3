/*
 * Decides whether Firefox must be closed for threat protection and closes it when the user agrees.
 * QueryDemandApplies warms up the threat protection connection first, then asks the settings
 * client about the current user and domain. AgreeWithDemand repeats that query and, only when a
 * restart is still demanded, announces the restart and stops Firefox.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Application.UIServices.ThreatProtection.Initiator
{
    public class FirefoxClosedDemander : IThreatProtectionFirefoxDemander
    {
        private readonly IThreatProtectionSettingsClient _tpSettings;
        private readonly IThreatProtectionWarmUpController _tpWarmUpController;
        private readonly IFirefoxManager _firefoxManager;
        private readonly IEventFacade _eventFacade;

        public int Priority => 2;

        public FirefoxClosedDemander(
            IThreatProtectionSettingsClient tpSettings,
            IThreatProtectionWarmUpController tpWarmUpController,
            IFirefoxManager firefoxManager,
            IEventFacade eventFacade)
        {
            _tpSettings = tpSettings;
            _tpWarmUpController = tpWarmUpController;
            _firefoxManager = firefoxManager;
            _eventFacade = eventFacade;
        }

        public async Task<DemandType> QueryDemandApplies()
        {
            // A failed warm-up throws instead of returning None, so an unreachable server is never
            // read as "nothing to do".
            if (!await _tpWarmUpController.WarmUp(true))
            {
                throw new ThreatProtectionStartFailedToCheckFirefoxDemander("Cannot access Threat protection server");
            }

            var closeFirefox = await _tpSettings.FirefoxForUserShouldBeClosed(Environment.UserName, Environment.UserDomainName);
            return closeFirefox ? DemandType.FirefoxRestart : DemandType.None;
        }

        public async Task<DemandType> AgreeWithDemand()
        {
            var firefoxMustBeClosed = await QueryDemandApplies();
            if (firefoxMustBeClosed != DemandType.FirefoxRestart)
            {
                return firefoxMustBeClosed;
            }

            // The RestartFirefox message goes out before Stop. Returning None tells the caller
            // that the demand has now been met.
            await _eventFacade.Publish(new RestartFirefox());
            _firefoxManager.Stop();
            return DemandType.None;
        }
    }
}
