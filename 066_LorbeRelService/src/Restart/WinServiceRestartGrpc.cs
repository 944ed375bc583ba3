/*
 * Exposes a restart call over the IPC layer. It first sets the on-demand restart flag, then asks
 * the restarter to restart the service, and returns that result as an already completed task.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.Restart;
using LorbeRel.Service.RestartOnDemand;
using Restarter.Client;

namespace LorbeRel.Service.Restart
{
    public sealed class WinServiceRestartGrpc : IRestartGrpc, IGrpcService<IRestartGrpc>
    {
        private readonly IServiceRestarter _serviceRestarter;
        private readonly IServiceRestartOnDemand _serviceRestartOnDemand;

        public WinServiceRestartGrpc(IServiceRestarter serviceRestarter, IServiceRestartOnDemand serviceRestartOnDemand)
        {
            _serviceRestarter = serviceRestarter;
            _serviceRestartOnDemand = serviceRestartOnDemand;
        }

        public Task<bool> RestartAfterUpdate()
        {
            // The flag is set before Restart runs, so it stays set even when Restart returns
            // false.
            _serviceRestartOnDemand.RequestRestart();
            return Task.FromResult(_serviceRestarter.Restart());
        }
    }
}
