/*
 * Reads three meshnet switches: whether meshnet is on, whether it is deprecated, and whether it
 * communicates over the IPC channel. Each is a single GetValue call that defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig
{
    public class MeshnetFeatureConfig : IMeshnetFeatureConfig
    {
        private readonly IFeatureConfig _featureConfig;

        public MeshnetFeatureConfig(IFeatureConfig featureConfig)
        {
            _featureConfig = featureConfig;
        }
        
        public async Task<bool> IsMeshnetEnabled(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetEnabled, ct, false);
        }
        
        public async Task<bool> IsMeshnetDeprecated(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetDeprecated, ct, false);
        }
        
        /// <summary>
        /// GrpcFeatureFlag.GetIsMeshnetIpcEnabled calls this without a token, so that path always
        /// uses the default token.
        /// </summary>
        public async Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetIsUsingIpcCommChannel, ct, false);
        }
    }
}
