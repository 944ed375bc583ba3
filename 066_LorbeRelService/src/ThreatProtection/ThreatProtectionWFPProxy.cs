/*
 * Exposes switching the threat protection WFP rule on and off as WCF operations. Each one runs the
 * matching call on the injected IThreatProtectionWFPControl on a thread-pool thread and awaits it.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Application;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Service.ThreatProtection
{
    /// <summary>
    /// A single service instance handles every client, and WCF runs its calls one at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ThreatProtectionWFPProxy : ServiceErrorHandler, IThreatProtectionWFPProxy
    {
        private readonly IThreatProtectionWFPControl _wfpControl;

        public ThreatProtectionWFPProxy(
            IThreatProtectionWFPControl wfpControl,
            ICrashReporting crashReporting) : base(crashReporting)
        {
            _wfpControl = wfpControl;
        }

        public async Task EnableThreatProtectionWFPRule()
        {
            // Awaiting the Task.Run task means a failure in EnableWFPRule faults the task the
            // caller awaits.
            await Task.Run(_wfpControl.EnableWFPRule);
        }

        public async Task DisableThreatProtectionWFPRule()
        {
            // Follows the same pattern as enabling, so both operations report failures to callers
            // in the same way.
            await Task.Run(_wfpControl.DisableWFPRule);
        }
    }
}
