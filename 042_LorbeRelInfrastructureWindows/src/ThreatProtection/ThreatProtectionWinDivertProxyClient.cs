/*
 * Queries the background service about WinDivert: the detected type, the installed service
 * descriptor and the install directory. Each method pairs a gRPC delegate with an in-process WCF
 * channel delegate, reads the unidirectional gRPC flag on each call and passes both delegates to
 * GrpcWithFallback.ExecuteAsync. Each delegate gives the base-class SafeExecute helpers a fallback
 * result; the two transports use the same fallback except for the install directory.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.ThreatProtection;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class ThreatProtectionWinDivertProxyClient : ManagerClientBase<IThreatProtectionWinDivertProxy>, IThreatProtectionWinDivertProxyClient
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly IThreatProtectionWinDivertGrpc _threatProtectionWinDivertGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        /// <summary>
        /// Service-relative endpoint shared by all three channel delegates.
        /// </summary>
        private const string Endpoint = "lorberel-service/ThreatProtectionWinDivert";
        private readonly ICrashReporting _crashReporting;

        public ThreatProtectionWinDivertProxyClient(InprocChannelFactory channelFactory, 
            ICrashReporting crashReporter, IGrpcFeatureFlag grpcFeatureFlag, 
            IThreatProtectionWinDivertGrpc threatProtectionWinDivertGrpc) : base(crashReporter)
        {
            _channelFactory = channelFactory;
            _crashReporting = crashReporter;
            _grpcFeatureFlag = grpcFeatureFlag;
            _threatProtectionWinDivertGrpc = threatProtectionWinDivertGrpc;
        }

        public async Task<WinDivertType> DetectWinDivert()
        {
            Task<WinDivertType> ThreatProtectionWinDivertGrpcFunc() => 
                SafeExecuteTaskOfT(() => _threatProtectionWinDivertGrpc.DetectWinDivert(), WinDivertType.Unknown);
            
            async Task<WinDivertType> ThreatProtectionWinDivertChannelFunc()
            {
                var channel = _channelFactory.Create<IThreatProtectionWinDivertProxy>(Endpoint);
                return await SafeExecute(() => channel.Proxy.DetectWinDivert(), channel, WinDivertType.Unknown).ConfigureAwait(false);
            }

            // Read on each call, so a change to the flag applies to the next query.
            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            return await GrpcWithFallback.ExecuteAsync(ThreatProtectionWinDivertGrpcFunc, ThreatProtectionWinDivertChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }

        public async Task<ServiceDescriptor?> GetInstalledWinDivert()
        {
            Task<ServiceDescriptor?> ThreatProtectionWinDivertGrpcFunc() => 
                SafeExecuteTaskOfT(() => _threatProtectionWinDivertGrpc.GetInstalledWinDivert(), null);
            
            async Task<ServiceDescriptor?> ThreatProtectionWinDivertChannelFunc()
            {
                var channel = _channelFactory.Create<IThreatProtectionWinDivertProxy>(Endpoint);
                // The null is cast so SafeExecute's type argument can be inferred, because a bare
                // null literal has no type of its own; on the gRPC side the type comes from the
                // local function's return type.
                return await SafeExecute(() => channel.Proxy.GetInstalledWinDivert(), channel, (ServiceDescriptor?)null).ConfigureAwait(false);
            }

            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            return await GrpcWithFallback.ExecuteAsync(ThreatProtectionWinDivertGrpcFunc, ThreatProtectionWinDivertChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }

        public async Task<string?> GetInstallDirectory()
        {
            Task<string?> ThreatProtectionWinDivertGrpcFunc() => 
                SafeExecuteTaskOfT(() => _threatProtectionWinDivertGrpc.GetInstallDirectory(), null);
            
            async Task<string?> ThreatProtectionWinDivertChannelFunc()
            {
                var channel = _channelFactory.Create<IThreatProtectionWinDivertProxy>(Endpoint);
                // Example: if the gRPC call fails the caller gets null, but if the channel call
                // fails it gets "", so callers need a check such as string.IsNullOrEmpty that
                // treats both as no directory.
                return await SafeExecute(() => channel.Proxy.GetInstallDirectory(), channel, string.Empty).ConfigureAwait(false);
            }

            var useUnidirectionalGrpc = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled().ConfigureAwait(false);
            return await GrpcWithFallback.ExecuteAsync(ThreatProtectionWinDivertGrpcFunc, ThreatProtectionWinDivertChannelFunc,
                useUnidirectionalGrpc).ConfigureAwait(false);
        }
    }
}
