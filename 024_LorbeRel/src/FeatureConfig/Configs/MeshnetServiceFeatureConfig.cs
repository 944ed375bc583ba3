/*
 * Reads one meshnet on/off value by calling GetValue<bool> on the injected IFeatureConfig with key
 * "Enabled" and default true, the same pair MeshnetFeatureConfig.IsEnabled uses.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

public class MeshnetServiceFeatureConfig : IMeshnetServiceFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public MeshnetServiceFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public async Task<bool> IsMeshnetEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue<bool>("Enabled", ct, true);
    }
}
