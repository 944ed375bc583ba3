/*
 * Service channel status: async readiness, restart-needed and log queries, plus synchronous
 * running and state-ready flags.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

public interface IServiceChannelStatusClient
{
    Task<bool> IsServiceReady();
    Task<bool> IsRestartNeeded();
    Task<string> GetServiceLogs();
    bool IsServiceRunning { get; }
    bool IsServiceStateReady { get; }
}
