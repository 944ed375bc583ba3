/*
 * A start demander that warms up the threat protection server and then asks it whether Firefox
 * must be closed for the current user name and domain. It answers Accept if so and Ignore
 * otherwise, and it throws when the server cannot be reached.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Application.Core.Services.ThreatProtection.Initiator
{
    public class FirefoxClosedDemander : IThreatProtectionStartDemander
    {
        private readonly IThreatProtectionSettingsClient _tpSettings;
        private readonly IThreatProtectionWarmUpController _tpWarmUpController;

        /// <summary>
        /// Fixed metadata: priority 2, loopable, warning confirmation; the OpenVPN demander in this
        /// namespace uses priority 1.
        /// </summary>
        public int Priority => 2;
        public bool IsLoopable => true;
        public DemanderConfirmationType ConfirmationType => DemanderConfirmationType.Warning;

        public FirefoxClosedDemander(
            IThreatProtectionSettingsClient tpSettings,
            IThreatProtectionWarmUpController tpWarmUpController)
        {
            _tpSettings = tpSettings;
            _tpWarmUpController = tpWarmUpController;
        }

        public async Task<DemandType> QueryDemandApplies()
        {
            // A failed warm-up throws rather than returning Ignore, so an unreachable server is
            // not read as "Firefox need not be closed".
            if (!await _tpWarmUpController.WarmUp())
            {
                throw new ThreatProtectionStartFailedToCheckFirefoxDemander("Cannot access Threat protection server");
            }

            return await _tpSettings.FirefoxForUserShouldBeClosed(Environment.UserName, Environment.UserDomainName)
                ? DemandType.Accept
                : DemandType.Ignore;
        }

        /// <summary>
        /// Agreeing re-runs the whole query, warm-up included, so it keeps returning Accept while
        /// the server still asks for Firefox to be closed.
        /// </summary>
        public async Task<DemandType> AgreeWithDemand()
        {
            return await QueryDemandApplies();
        }
    }
}
