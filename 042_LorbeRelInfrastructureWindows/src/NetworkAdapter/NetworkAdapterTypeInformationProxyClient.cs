/*
 * Fetches information about the main network adapter from the service, either over gRPC or over an
 * in-process channel. The bidirectional gRPC flag is read on every call and passed with both
 * delegates to GrpcWithFallback.ExecuteAsync, which decides which one to use. Only the channel
 * path is wrapped in SafeExecute, with NetworkAdapterTypeInformation.Empty supplied alongside the
 * channel.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.NetworkAdapter;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.NetworkAdapter;

namespace LorbeRel.Infrastructure.Windows.NetworkAdapter
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class NetworkAdapterTypeInformationProxyClient : ManagerClientBase<INetworkAdapterTypeInformationProxy>,
        INetworkAdapterTypeInformationClient
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly INetworkAdapterTypeInformationGrpc _adapterTypeInformationGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;

        public NetworkAdapterTypeInformationProxyClient(
            ICrashReporting crashReporter,
            InprocChannelFactory channelFactory,
            INetworkAdapterTypeInformationGrpc adapterTypeInformationGrpc,
            IGrpcFeatureFlag grpcFeatureFlag)
            : base(crashReporter)
        {
            _channelFactory = channelFactory;
            _adapterTypeInformationGrpc = adapterTypeInformationGrpc;
            _grpcFeatureFlag = grpcFeatureFlag;
        }

        public async Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation()
        {
            // Unlike the FendaTo client, this gRPC delegate has no SafeExecute wrapper, so any
            // exception it throws reaches GrpcWithFallback.ExecuteAsync directly.
            var grpcCall = () => _adapterTypeInformationGrpc.GetMainNetworkAdapterInformation();
            var wcfCall = () =>
            {
                // A fresh channel is created each time the channel delegate runs.
                var channel =
                    _channelFactory.Create<INetworkAdapterTypeInformationProxy>("lorberel-service/NetworkInformation");
                return SafeExecute(
                    () => channel.Proxy.GetMainNetworkAdapterInformation(),
                    channel, NetworkAdapterTypeInformation.Empty);
            };

            // This client checks the bidirectional flag, whereas the FendaTo toggle checks the
            // unidirectional one.
            var isGrpcEnabled = await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled();
            return await GrpcWithFallback.ExecuteAsync(grpcCall, wcfCall, isGrpcEnabled);
        }
    }
}
