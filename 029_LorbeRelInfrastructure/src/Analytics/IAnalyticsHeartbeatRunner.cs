/*
 * Contract for starting, stopping and restarting a periodic heartbeat task, and for sending one
 * heartbeat on demand with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Analytics;

public interface IAnalyticsHeartbeatRunner
{
    void RestartHeartbeatPeriodicTask();

    void StopHeartbeatPeriodicTask();

    void StartHeartbeatPeriodicTask();

    Task SendHeartbeat(CancellationToken ct);
}
