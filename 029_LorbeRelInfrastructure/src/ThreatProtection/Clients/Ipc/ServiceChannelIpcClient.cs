using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Routing.Utils;
using ThreatProtection.Contracts.Ipc;
using IServiceChannelIpcClient = LorbeRel.Core.Interfaces.ThreatProtection.IServiceChannelIpcClient;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// The app's link to the threat protection service's pipe. The service finds the app's own
    /// channels by pipe discovery, so registering a channel sends nothing: it succeeds when the
    /// service's pipe is there to find it from.
    /// </summary>
    public class ServiceChannelIpcClient : IServiceChannelIpcClient
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public IServiceChannelStatus IpcClient =>
            ClientUtilities.ChainedIpcClient<IServiceChannelStatus>(ThreatProtectionIpcClientBase<IServiceChannelStatus>.Channel);

        public Task<bool> IsServiceReady()
        {
            return Task.FromResult(ChannelUtilities.Exists(ThreatProtectionIpcClientBase<IServiceChannelStatus>.Channel));
        }

        public async Task<bool> RegisterChannel(string channelName)
        {
            var ready = await IsServiceReady().ConfigureAwait(false);
            _log.Info($"Channel {channelName} for the threat protection service: service pipe {(ready ? "found" : "not found")}");
            return ready;
        }

        /// <summary>
        /// The service's IPC contracts hold no channel-status call, so the status is only logged.
        /// </summary>
        public Task SetGrpcChannelStatus(bool enabled, int timeoutMs)
        {
            _log.Info($"gRPC channel status for the threat protection service: {(enabled ? "enabled" : "disabled")} (not sent: no such call on the service's pipe)");
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when the service's IPC server on its pipe answers a ping.
        /// </summary>
        public Task<bool> Ping(CancellationToken ct)
        {
            return ClientUtilities.PingChannel(ThreatProtectionIpcClientBase<IServiceChannelStatus>.Channel).WaitAsync(ct);
        }
    }
}
