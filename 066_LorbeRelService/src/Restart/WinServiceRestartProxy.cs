/*
 * Lets a client ask the service to restart after an update, over a single-instance WCF endpoint
 * that handles one call at a time. RestartAfterUpdate only forwards a restart request to the
 * life-cycle manager and returns a completed task as soon as that request call returns.
 */
using Melranex.Logging;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.ServiceProxy.Restart;
using LorbeRel.Service.Application;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Service.Restart
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class WinServiceRestartProxy :
        ServiceErrorHandler,
        IRestartProxy
    {
        private readonly ILifeCycleManager _lifeCycleManager;
        public WinServiceRestartProxy(ILifeCycleManager lifeCycleManager, ICrashReporting crashReporting) : base(crashReporting)
        {
            _lifeCycleManager = lifeCycleManager;
        }

        public Task RestartAfterUpdate()
        {
            _lifeCycleManager.RequestServiceRestart();
            return Task.CompletedTask;
        }
    }
}
