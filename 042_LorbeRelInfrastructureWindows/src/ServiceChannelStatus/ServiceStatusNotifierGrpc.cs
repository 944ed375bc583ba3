/*
 * gRPC service through which the VPN service reports that it has stopped; each notification sets
 * the health checker's status to Stopped, with the VPN lifetime state event as the trigger.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Infrastructure.Windows.ServiceChannelStatus
{
    public class ServiceStatusNotifierGrpc
        : IServiceStatusNotifierGrpc,
            IGrpcService<IServiceStatusNotifierGrpc>,
            IGrpcServiceBuilder
    {
        private readonly IServiceHealthChecker _serviceHealthChecker;

        public ServiceStatusNotifierGrpc(IServiceHealthChecker serviceHealthChecker)
        {
            _serviceHealthChecker = serviceHealthChecker;
        }
        
        /// <summary>
        /// The status update runs synchronously, before the returned task completes.
        /// </summary>
        public async Task NotifyOnServiceStop()
        {
            _serviceHealthChecker.UpdateServiceStatus(ServiceStatus.Stopped, ServiceStatusTrigger.StateEventVpnLifetime);
        }
    }
}
