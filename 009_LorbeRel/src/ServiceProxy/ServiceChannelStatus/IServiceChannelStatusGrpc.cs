/*
 * Obsolete asynchronous queries for service readiness, whether a restart is needed, and the
 * service logs as text.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ServiceChannelStatus
{
    [Obsolete("7.44 and earlier. Use IQuery with LorbeRel.Core.Interfaces.ServiceChannelStatus.ServiceChannelQuery instead")]
    public interface IServiceChannelStatusGrpc
    {
        Task<bool> IsServiceReady();
        Task<bool> IsRestartNeeded();
        Task<string> GetServiceLogs();
    }
}
