/*
 * Provides two single-instance WCF endpoints that clients can poll for service health, each
 * handling one call at a time. ServiceChannelStatusManagerProxy reports readiness and forwards
 * restart checks to the restart-on-demand component. ServicePingProxy answers every ping with
 * true.
 */
using Melranex.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.Service.Application;
using LorbeRel.Service.RestartOnDemand;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Service.ServiceChannelStatus
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ServiceChannelStatusManagerProxy : ServiceErrorHandler, IServiceChannelStatusProxy
    {
        private readonly IServiceRestartOnDemand _serviceRestartOnDemand;

        public ServiceChannelStatusManagerProxy(
            ICrashReporting crashReporting,
            IServiceRestartOnDemand serviceRestartOnDemand) : base(crashReporting)
        {
            _serviceRestartOnDemand = serviceRestartOnDemand;
        }

        public Task<bool> IsServiceReady()
        {
            // No check is made here: any call that reaches this method gets true.
            return Task.FromResult(true);
        }

        public Task<bool> IsRestartNeeded()
        {
            // The answer is whatever ShouldRestart returns at the moment of the call; nothing is
            // cached in this class.
            return Task.FromResult(_serviceRestartOnDemand.ShouldRestart());
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ServicePingProxy : ServiceErrorHandler, IServicePingProxy
    {
        public ServicePingProxy(ICrashReporting crashReporting) : base(crashReporting)
        {
        }

        public async Task<bool> Ping()
        {
            return true;
        }
    }
}
