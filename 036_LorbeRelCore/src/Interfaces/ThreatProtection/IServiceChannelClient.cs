/*
 * Two contracts for a channel to the threat protection service. Both check readiness, ping with
 * cancellation, expose an IServiceChannelStatus, and set the gRPC channel status with a timeout in
 * milliseconds. They differ only in how a named channel is registered, and each reports success as
 * a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IServiceChannelClient
    {
        Task<bool> IsServiceReady();
        Task<bool> RegisterClientsChannel(string channelName);
        IServiceChannelStatus IpcClient { get; }
        Task SetGrpcChannelStatus(bool enabled, int timeoutMs);
        Task<bool> Ping(CancellationToken ct);
    }
    
    public interface IServiceChannelIpcClient
    {
        Task<bool> RegisterChannel(string channelName);
        Task<bool> IsServiceReady();
        IServiceChannelStatus IpcClient { get; }
        Task SetGrpcChannelStatus(bool enabled, int timeoutMs);
        Task<bool> Ping(CancellationToken ct);
    }
}
