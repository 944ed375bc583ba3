/*
 * Reads the meshnet switches used by the service: NAT, meshnet itself, and NDivert for meshnet.
 * Each is a single GetValue call with false as the default.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig;

public class MeshnetServiceFeatureConfig : IMeshnetServiceFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public MeshnetServiceFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }
        
    public async Task<bool> IsNatEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetNatEnabled, ct, false);
    }
    
    /// <summary>
    /// Uses the same MeshnetEnabled key and default as MeshnetFeatureConfig.IsMeshnetEnabled, so
    /// both classes read one switch.
    /// </summary>
    public async Task<bool> IsMeshnetEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetEnabled, ct, false);
    }
    
    public async Task<bool> IsNDivertEnabledForMeshnet(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NDivertForMeshnetEnabled, ct, false);
    }
}
