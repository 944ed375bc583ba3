/*
 * Reads whether Telio is enabled from the TelioEnabled key and passes false as the default, so it
 * reads as off unless configured on.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig;

public class SharedFeatureConfig : ISharedFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public SharedFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public async Task<bool> IsTelioEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.TelioEnabled, ct, false);
    }
}
