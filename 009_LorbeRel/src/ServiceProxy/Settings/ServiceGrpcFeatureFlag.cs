/*
 * Answers gRPC feature questions mostly from the feature config. The unidirectional and meshnet
 * checks run the config call through Task.Run, the bidirectional check combines two sources, and
 * the threat protection check is a constant.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Settings
{
    public class ServiceGrpcFeatureFlag : IGrpcFeatureFlag
    {
        private readonly ILorbeRelServiceFeatureConfig _featureConfig;
        private readonly IClientCommunicationProtocol _clientCommunicationProtocol;

        public ServiceGrpcFeatureFlag(ILorbeRelServiceFeatureConfig featureConfig, IClientCommunicationProtocol clientCommunicationProtocol)
        {
            _featureConfig = featureConfig;
            _clientCommunicationProtocol = clientCommunicationProtocol;
        }

        public async Task<bool> GetIsUnidirectionalGrpcEnabled()
        {
            return await Task.Run(() => _featureConfig.IsGrpcUnidirectionalEnabled(default));
        }

        /// <summary>
        /// Checks the config flag first; only when it is false is the client protocol asked, so
        /// either source being true gives true.
        /// </summary>
        public async Task<bool> GetIsBidirectionalGrpcEnabled()
        {
            var bidirectionalGrpcFeature = await _featureConfig.IsGrpcBidirectionalEnabled(default);
            if (!bidirectionalGrpcFeature)
            {
                bidirectionalGrpcFeature = await _clientCommunicationProtocol.UsesGrpc();
            }

            return bidirectionalGrpcFeature;
        }

        /// <summary>
        /// Always false, whatever the config says.
        /// </summary>
        public Task<bool> GetIsThreatProtectionIpcEnabled()
        {
            return Task.FromResult(false);
        }

        public async Task<bool> GetIsMeshnetIpcEnabled()
        {
            return await Task.Run(() => _featureConfig.IsGrpcMeshnetIpcEnabled(default));
        }
    }
}
