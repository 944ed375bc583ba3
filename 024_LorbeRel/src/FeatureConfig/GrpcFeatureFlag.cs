/*
 * Reports which inter-process channels are enabled (gRPC one-way, gRPC two-way, and IPC for threat
 * protection and meshnet) by delegating to three feature-config services. The bidirectional check
 * also brings the client's current protocol in line with the flag when the gRPC service is up, so
 * reading it can change client state. The other three methods only read.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.gRPC;

namespace LorbeRel.FeatureConfig
{
    public class GrpcFeatureFlag : IGrpcFeatureFlag
    {
        private readonly IFeatureConfigFacade _vpnFeatureConfig;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IMeshnetFeatureConfig _meshnetFeatureConfig;
        private readonly IClientCommunicationProtocol _clientCommunicationProtocol;

        public GrpcFeatureFlag(IFeatureConfigFacade vpnFeatureConfig,
            IThreatProtectionFeatureConfig tpFeatureConfig,
            IMeshnetFeatureConfig meshnetFeatureConfig,
            IClientCommunicationProtocol clientCommunicationProtocol)
        {
            _vpnFeatureConfig = vpnFeatureConfig;
            _tpFeatureConfig = tpFeatureConfig;
            _meshnetFeatureConfig = meshnetFeatureConfig;
            _clientCommunicationProtocol = clientCommunicationProtocol;
        }

        /// <summary>
        /// Runs the facade call on a thread-pool thread and awaits it, so the caller gets the
        /// facade's answer without doing the read on its own thread.
        /// </summary>
        public async Task<bool> GetIsUnidirectionalGrpcEnabled()
        {
            return await Task.Run(() =>
            {
                return _vpnFeatureConfig.IsGrpcUnidirectionalEnabled();
            });
        }

        /// <summary>
        /// Always returns the configured flag. When GrpcWithFallback reports the service up and the
        /// client's protocol differs from the flag, it asks the client to switch; for example, flag
        /// true and UsesGrpc false leads to SetClientProtocol(true). A failure in either client
        /// call is swallowed, and the flag is still returned.
        /// </summary>
        public async Task<bool> GetIsBidirectionalGrpcEnabled()
        {
            var isGrpcEnabled = await _vpnFeatureConfig.IsGrpcBidirectionalEnabled();
            // With the service down there is nothing to reconcile against, so the flag is returned
            // unchanged and the client is not queried.
            if (!GrpcWithFallback.GrpcServiceIsUp())
                return isGrpcEnabled;

            bool usesGrpc;
            try
            {
                usesGrpc = await _clientCommunicationProtocol.UsesGrpc();
            }
            catch (System.Exception)
            {
                return isGrpcEnabled;
            }

            // Only a mismatch triggers a write, so repeated calls with a matching protocol make no
            // SetClientProtocol call.
            if (isGrpcEnabled != usesGrpc)
                try
                {
                    await _clientCommunicationProtocol.SetClientProtocol(isGrpcEnabled);
                }
                catch (System.Exception)
                {
                    return isGrpcEnabled;
                }

            return isGrpcEnabled;
        }

        /// <summary>
        /// Called with no token, so this read cannot be cancelled from here.
        /// </summary>
        public async Task<bool> GetIsThreatProtectionIpcEnabled()
        {
            return await Task.Run(() =>
            {
                return _tpFeatureConfig.IsUsingIpcCommChannel();
            });
        }

        public async Task<bool> GetIsMeshnetIpcEnabled()
        {
            return await Task.Run(() =>
            {
                return _meshnetFeatureConfig.IsUsingIpcCommChannel();
            });
        }
    }
}
