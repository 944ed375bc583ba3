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
    }
}
