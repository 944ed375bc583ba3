/*
 * Clears a user's feature configs through a service call with two routes: a gRPC client and an
 * in-process proxy channel. Each route is wrapped in a delegate that turns its own failures into
 * false. The method then reads a feature flag and hands both delegates and the flag to
 * GrpcWithFallback.ExecuteAsync, which decides which of them runs.
 */
using Grpc.Core;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.SelfHealing;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.ServiceProxy.SelfHealing;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.SelfHealing
{
    public class SelfHealingProxyClient : ISelfHealingProxyClient
    {
        private readonly ISelfHealingGrpc _selfHealingGrpc;
        private readonly InprocChannelFactory _channelFactory;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public SelfHealingProxyClient(
            InprocChannelFactory channelFactory,
            IGrpcFeatureFlag grpcFeatureFlag,
            ISelfHealingGrpc selfHealingGrpc)
        {
            _channelFactory = channelFactory;
            _grpcFeatureFlag = grpcFeatureFlag;
            _selfHealingGrpc = selfHealingGrpc;
        }

        public async Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder)
        {
            // RpcException is not caught here, so it leaves the delegate and reaches ExecuteAsync;
            // any other exception is logged and yields false.
            Func<Task<bool>> grpc = async () =>
            {
                try
                {
                    return await _selfHealingGrpc.ClearFeatureConfigsForUser(
                        userAppDataFolder);
                }
                catch (Exception ex) when (!(ex is RpcException))
                {
                    _log.Error("ServiceChannelStatusManager: checking failed");
                    return false;
                }
            };
            Func<Task<bool>> wcf = async () =>
            {
                // The channel is created before the try, so a failure in Create escapes this
                // delegate uncaught. A failure in the call itself is logged and yields false, and
                // the finally closes the channel after both success and failure.
                SafeChannel<ISelfHealingProxy> channel = _channelFactory
                    .Create<ISelfHealingProxy>("lorberel-service/SelfHealingProxy");

                try
                {
                    return await channel.Proxy
                        .ClearFeatureConfigsForUser(userAppDataFolder);
                }
                catch (Exception)
                {
                    _log.Error("ServiceChannelStatusManager: checking failed");
                }
                finally
                {
                    await channel.CloseAsync();
                }

                return false;
            };
            
            // The flag is read on every call rather than stored in a field, so a change in it
            // applies from the next request onward.
            bool isEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();
            return await GrpcWithFallback.ExecuteAsync(grpc, wcf, isEnabled);
        }
    }
}
