/*
 * Sends FendaTo requests to the service over gRPC, over an in-process channel, or over both with a
 * choice made at call time. ToggleEventSend builds both calls as delegates, reads the
 * unidirectional gRPC flag and gives all three to GrpcWithFallback.ExecuteAsync.
 * StartFendaToWorker uses only the channel and SetOptInService uses only gRPC. Every remote call
 * runs inside one of the base class's SafeExecute helpers.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.FendaTo;

namespace LorbeRel.Infrastructure.Windows.FendaTo
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class FendaToProxyClient : ManagerClientBase<IFendaToProxy>
    {
        public FendaToProxyClient(
            InprocChannelFactory channelFactory,
            ICrashReporting crashReporter,
            IFendaToGrpc fendaToGrpc,
            IGrpcFeatureFlag grpcFeatureFlag)
            : base(crashReporter)
        {
            _channelFactory = channelFactory;
            _fendaToGrpc = fendaToGrpc;
            _grpcFeatureFlag = grpcFeatureFlag;
        }

        private readonly InprocChannelFactory _channelFactory;
        private readonly IFendaToGrpc _fendaToGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        private const string Endpoint = "lorberel-service/FendaTo";

        public async Task<bool> ToggleEventSend(bool doSend)
        {
            // False is passed as the second argument to SafeExecuteTaskOfT, the same value the
            // SetOptInService summary reads as a failed request.
            var grpcCall = () => SafeExecuteTaskOfT(async () => await _fendaToGrpc.ToggleEventSend(doSend), false);
            var wcfCall = async () =>
            {
                // Result starts as false, so the delegate returns false whenever the proxy call
                // does not complete its assignment.
                var result = false;
                // A new channel is created for each call and handed to SafeExecute together with
                // the work that uses it.
                var channel = _channelFactory.Create<IFendaToProxy>(Endpoint);
                await SafeExecute(async () => { result = await channel.Proxy.ToggleEventSend(doSend); }, channel);
                return result;
            };
            // The flag is read on every call, so a change to it applies from the next toggle on;
            // neither delegate has run before this point.
            var isGrpcEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();
            return await GrpcWithFallback.ExecuteAsync(grpcCall, wcfCall, isGrpcEnabled);
        }

        public async Task<bool> StartFendaToWorker(string analyticsDatabasePath, bool sendEvents)
        {
            // The gRPC FendaTo service has no such call, so this goes over the channel only.
            var result = false;
            // As in the toggle path, result stays false unless the proxy call inside SafeExecute
            // assigns it.
            var channel = _channelFactory.Create<IFendaToProxy>(Endpoint);
            await SafeExecute(
                async () =>
                {
                    result = await channel.Proxy.StartFendaToWorker(analyticsDatabasePath, sendEvents);
                },
                channel);
            return result;
        }

        /// <summary>
        /// gRPC only: the channel has no opt-in call. False means the request failed.
        /// </summary>
        public async Task<bool> SetOptInService(bool sendEvents)
        {
            return await SafeExecuteTaskOfT(async () => await _fendaToGrpc.SetOptInService(sendEvents), false);
        }
    }
}
