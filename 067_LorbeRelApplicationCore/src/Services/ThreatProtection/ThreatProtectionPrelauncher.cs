/*
 * Starts the threat protection Windows service ahead of time when the feature is available. If it
 * is unavailable, returns false without touching the service. A service already running or pending
 * is left alone and the method returns true. Otherwise it can first request a pause of periodic
 * state synchronization, starts the service, and sends a crash report if the service is not
 * Running afterwards, still returning true.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionPrelauncher : IThreatProtectionPrelauncher
    {
        private readonly IThreatProtectionServiceRunner _runner;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly IEventFacade _eventFacade;
        private readonly ICrashReporting _crashReporting;

        public ThreatProtectionPrelauncher(IThreatProtectionServiceRunner runner, IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck, IEventFacade eventFacade, ICrashReporting crashReporting)
        {
            _runner = runner;
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            _eventFacade = eventFacade;
            _crashReporting = crashReporting;
        }

        public async Task<bool> Prelaunch(bool pauseThreatProtectionSynchronization = true)
        {
            if (!await _threatProtectionAvailabilityCheck.IsAvailable())
            {
                return false;
            }
            if (!_runner.IsRunningOrPending())
            {
                // ThreatProtectionResiliency handles this event by pausing its periodic task for
                // three minutes, so periodic synchronization does not run while the service
                // starts.
                if (pauseThreatProtectionSynchronization)
                {
                    _eventFacade.Publish(new PauseThreatProtectionSynchronizationRequested());
                }
                await _runner.StartService();
                var serviceStatus = _runner.ServiceState();
                // Only a status other than Running is reported. The result is still true, because
                // the return value tells only whether protection is available.
                if (serviceStatus != ServiceControllerStatus.Running)
                {
                    _crashReporting.SendException(new ThreatProtectionServiceStateWasNotExpected($"Threat Protection prelaunch done. Service status: {serviceStatus}."));
                }
            }
            return true;
        }
    }
}
