/*
 * Exposes starting the threat protection Windows service as a WCF operation backed by the injected
 * ThreatProtectionWindowsService.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Application;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Service.ThreatProtection
{
    /// <summary>
    /// One shared instance serves all clients, and WCF dispatches calls to it one at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ThreatProtectionProxy : ServiceErrorHandler, IThreatProtectionProxy
    {
        private readonly ThreatProtectionWindowsService _service;

        public ThreatProtectionProxy(
            ThreatProtectionWindowsService service,
            ICrashReporting crashReporting) : base(crashReporting)
        {
            _service = service;
        }

        public async Task StartThreatProtectionService()
        {
            // StartService runs on a thread-pool thread, and awaiting it makes any exception it
            // throws fault the returned task.
            await Task.Run(_service.StartService);
        }
    }
}
