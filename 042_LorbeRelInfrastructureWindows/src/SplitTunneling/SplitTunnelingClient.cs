/*
 * Sends split tunneling settings to the background service and reads its split tunneling status
 * back, over either a gRPC client or an in-process WCF channel. Each method builds one delegate
 * per transport, reads the unidirectional gRPC feature flag, and passes both delegates with the
 * flag to GrpcWithFallback.ExecuteAsync. Both transports go through the base class's SafeExecute
 * helpers, and the status read gives each transport its own fallback value.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.SplitTunneling;

namespace LorbeRel.Infrastructure.Windows.SplitTunneling
{
    /// <summary>
    /// WCF runs this client's callbacks one at a time and does not post them back to a captured
    /// synchronization context, so they run on a WCF thread rather than the caller's.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class SplitTunnelingClient : ManagerClientBase<ISplitTunnelingProxy>
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly ISplitTunnelingGrpc _splitTunnelingGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        /// <summary>
        /// Service-relative address given to the channel factory; both methods open their channels
        /// on this same endpoint.
        /// </summary>
        private const string Endpoint = "lorberel-service/SplitTunnelingManager";

        public SplitTunnelingClient(InprocChannelFactory channelFactory, 
            ICrashReporting crashReporting,
            IGrpcFeatureFlag grpcFeatureFlag,
            ISplitTunnelingGrpc splitTunnelingGrpc) : base(crashReporting)
        {
            _channelFactory = channelFactory;
            _splitTunnelingGrpc = splitTunnelingGrpc;
            _grpcFeatureFlag = grpcFeatureFlag;
        }

        public async Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy args)
        {
            // The gRPC call goes through SafeExecuteTask, while the channel call below uses
            // SafeExecute together with the channel itself, so each transport has its own wrapper.
            Task GrpcFunc() => SafeExecuteTask(() => _splitTunnelingGrpc.SetSplitTunnelingSettings(args));
            
            async Task ChannelFunc()
            {
                // The channel is created inside the delegate, so it exists only if ExecuteAsync
                // invokes this delegate, and each invocation gets a new one.
                var channel = _channelFactory.Create<ISplitTunnelingProxy>(Endpoint);
                await SafeExecute(() => channel.Proxy.SetSplitTunnelingSettings(args), channel).ConfigureAwait(false);
            }

            // The flag is awaited on every call rather than cached, so a change to it affects the
            // next request without rebuilding the client.
            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            await GrpcWithFallback.ExecuteAsync(GrpcFunc, ChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }

        public async Task<SplitTunnelingStatus> GetSplitTunnelingStatus()
        {
            // The two paths return different fallbacks: gRPC failure gives Unknown, channel failure
            // gives ServiceNotRunning. The same outage can therefore show up as either status.
            Task<SplitTunnelingStatus> GrpcFunc() => 
                SafeExecuteTaskOfT(() => _splitTunnelingGrpc.GetSplitTunnelingStatus(), SplitTunnelingStatus.Unknown);

            async Task<SplitTunnelingStatus> ChannelFunc()
            {
                var channel = _channelFactory.Create<ISplitTunnelingProxy>(Endpoint);
                return await SafeExecute(() => channel.Proxy.GetSplitTunnelingStatus(), channel, SplitTunnelingStatus.ServiceNotRunning).ConfigureAwait(false);
            }
            
            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            return await GrpcWithFallback.ExecuteAsync(GrpcFunc, ChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }
    }
}
