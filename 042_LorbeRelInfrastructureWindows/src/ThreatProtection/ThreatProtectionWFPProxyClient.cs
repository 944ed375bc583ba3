/*
 * Turns the threat protection WFP rule on and off in the background service, over either a gRPC
 * client or an in-process WCF channel. Enable and Disable are built the same way: one delegate per
 * transport, the unidirectional gRPC flag read on each call, and both delegates passed with the
 * flag to GrpcWithFallback.ExecuteAsync. The base class's SafeExecute helpers wrap each transport
 * call.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    /// <summary>
    /// WCF runs callbacks one at a time and does not marshal them back to a captured
    /// synchronization context.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class ThreatProtectionWFPProxyClient : ManagerClientBase<IThreatProtectionWFPProxy>, IThreatProtectionWFPProxyClient
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly IThreatProtectionWFPGrpc _threatProtectionWFPGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        /// <summary>
        /// Both methods open their channels on this service-relative endpoint.
        /// </summary>
        private const string Endpoint = "lorberel-service/ThreatProtectionWFP";

        public ThreatProtectionWFPProxyClient(InprocChannelFactory channelFactory, 
            ICrashReporting crashReporter, IGrpcFeatureFlag grpcFeatureFlag, 
            IThreatProtectionWFPGrpc threatProtectionWFPGrpc) : base(crashReporter)
        {
            _channelFactory = channelFactory;
            _grpcFeatureFlag = grpcFeatureFlag;
            _threatProtectionWFPGrpc = threatProtectionWFPGrpc;
        }

        public async Task EnableThreatProtectionWFPRule()
        {
            // The gRPC side is a Func<Task> variable and the channel side a local function; both
            // are only handed to ExecuteAsync, and nothing is sent until it invokes one of them.
            Func<Task> threatProtectionWFPGrpcFunc = () => 
                SafeExecuteTask(() => _threatProtectionWFPGrpc.EnableThreatProtectionWFPRule());
            
            async Task ThreatProtectionWFPChannelFunc()
            {
                // A new channel is created each time this delegate runs and is passed to
                // SafeExecute together with the proxy call.
                var channel = _channelFactory.Create<IThreatProtectionWFPProxy>(Endpoint);
                await SafeExecute(() => channel.Proxy.EnableThreatProtectionWFPRule(), channel).ConfigureAwait(false);
            }

            // Read on every call, so a change to the flag affects the next enable or disable.
            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            await GrpcWithFallback.ExecuteAsync(threatProtectionWFPGrpcFunc, ThreatProtectionWFPChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }
        
        public async Task DisableThreatProtectionWFPRule()
        {
            Func<Task> threatProtectionWFPGrpcFunc = () => 
                SafeExecuteTask(() => _threatProtectionWFPGrpc.DisableThreatProtectionWFPRule());
            
            async Task ThreatProtectionWFPChannelFunc()
            {
                var channel = _channelFactory.Create<IThreatProtectionWFPProxy>(Endpoint);
                await SafeExecute(() => channel.Proxy.DisableThreatProtectionWFPRule(), channel).ConfigureAwait(false);
            }

            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            await GrpcWithFallback.ExecuteAsync(threatProtectionWFPGrpcFunc, ThreatProtectionWFPChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }
    }
}
