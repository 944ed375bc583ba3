/*
 * Starts, stops and queries the threat protection service. Each operation is built in two forms: a
 * gRPC call through the injected IThreatProtectionGrpc, and a WCF call over an in-process channel
 * to the ThreatProtection endpoint. Every method first awaits the unidirectional gRPC feature
 * flag. It then hands both forms and that flag to GrpcWithFallback.ExecuteAsync. Both forms run
 * their call inside the inherited SafeExecute helpers.
 */
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    [System.ServiceModel.CallbackBehavior(
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single,
        UseSynchronizationContext = false)]
    public class ThreatProtectionProxyClient : ManagerClientBase<IThreatProtectionProxy>, IThreatProtectionProxyClient
    {
        /// <summary>
        /// Source of the WCF channels; each WCF form makes a fresh channel from it for its single
        /// call instead of keeping one open across calls.
        /// </summary>
        private readonly InprocChannelFactory _channelFactory;
        private readonly IThreatProtectionGrpc _threatProtectionGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        private const string Endpoint = "lorberel-service/ThreatProtection";

        public ThreatProtectionProxyClient(
            InprocChannelFactory channelFactory,
            ICrashReporting crashReporter,
            IGrpcFeatureFlag grpcFeatureFlag,
            IThreatProtectionGrpc threatProtectionGrpc)
            : base(crashReporter)
        {
            _channelFactory = channelFactory;
            _grpcFeatureFlag = grpcFeatureFlag;
            _threatProtectionGrpc = threatProtectionGrpc;
        }

        public async Task StartThreatProtectionService()
        {
            // These local functions are only defined here; they run only if
            // GrpcWithFallback.ExecuteAsync invokes them below.
            async Task GrpcCall() => await SafeExecuteTask(() => _threatProtectionGrpc.StartThreatProtectionService());

            async Task WcfCall()
            {
                var channel = _channelFactory.Create<IThreatProtectionProxy>(Endpoint);
                await SafeExecute(() => channel.Proxy.StartThreatProtectionService(), channel);
            }

            // The flag is read again on every call rather than cached, so a change to it applies
            // from the next call without rebuilding the client.
            bool unidirectionalGrpcEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();
            await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }

        public async Task StopThreatProtectionService()
        {
            async Task GrpcCall() => await SafeExecuteTask(() => _threatProtectionGrpc.StopThreatProtectionService());

            async Task WcfCall()
            {
                var channel = _channelFactory.Create<IThreatProtectionProxy>(Endpoint);
                await SafeExecute(() => channel.Proxy.StopThreatProtectionService(), channel);
            }
            
            bool unidirectionalGrpcEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();
            await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }

        public async Task<bool> IsRunning()
        {
            // false is passed as the last argument to both SafeExecuteTaskOfT and SafeExecute, so
            // the gRPC and WCF forms give the helpers the same value there.
            async Task<bool> GrpcCall() => await SafeExecuteTaskOfT(() => _threatProtectionGrpc.IsRunning(), false);

            async Task<bool> WcfCall()
            {
                var channel = _channelFactory.Create<IThreatProtectionProxy>(Endpoint);
                return await SafeExecute(() => channel.Proxy.IsRunning(), channel, false);
            }

            bool unidirectionalGrpcEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();
            return await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }
    }
}
