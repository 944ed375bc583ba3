/*
 * Answers status queries from clients: whether the service is ready, whether a restart is wanted,
 * and the text of the cached application log. Each call computes its answer synchronously and
 * returns an already-completed task.
 */
using System;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Service.RestartOnDemand;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.Shared;

namespace LorbeRel.Service.ServiceChannelStatus
{
    /// <summary>
    /// Read the service channel status from gRPC.
    /// </summary>
    public class ServiceChannelStatusManagerGrpc : IServiceChannelStatusGrpc, IGrpcService<IServiceChannelStatusGrpc>
    {
        private readonly IServiceRestartOnDemand _serviceRestartOnDemand;

        public ServiceChannelStatusManagerGrpc(IServiceRestartOnDemand serviceRestartOnDemand)
        {
            _serviceRestartOnDemand = serviceRestartOnDemand;
        }

        /// <summary>
        /// Always true, with no check made, so any reply only shows that the service is reachable.
        /// </summary>
        public Task<bool> IsServiceReady() => Task.FromResult(true);

        /// <summary>
        /// Asks the restart component afresh on every call; nothing is cached here.
        /// </summary>
        public Task<bool> IsRestartNeeded() => Task.FromResult(_serviceRestartOnDemand.ShouldRestart());        

        /// <summary>
        /// Cached log entries are joined into one string, one entry per line.
        /// </summary>
        public Task<string> GetServiceLogs() => Task.FromResult(LogProvider.GetAppLoggingCache().Join(Environment.NewLine));
    }
}
