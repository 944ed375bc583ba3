/*
 * Gives typed access to any feature-config key by name, plus one named check for the service
 * restart flow. Each method forwards the key, the token and the default straight to the injected
 * configuration.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig;

public class LorbeRelFeatureConfig : ILorbeRelFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public LorbeRelFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public async Task<bool> GetFeatureConfigBoolValue(string configName, CancellationToken ct = default, bool defaultValue = false)
    {
        return await _featureConfig.GetValue(configName, ct, defaultValue);
    }

    public async Task<string> GetFeatureConfigStringValue(string configName, CancellationToken ct = default, string defaultValue = "")
    {
        return await _featureConfig.GetValue(configName, ct, defaultValue);
    }

    /// <summary>
    /// default for int is 0, so callers that omit defaultValue pass 0 as the fallback.
    /// </summary>
    public async Task<int> GetFeatureConfigIntValue(string configName, CancellationToken ct = default, int defaultValue = default)
    {
        return await _featureConfig.GetValue(configName, ct, defaultValue);
    }

    /// <summary>
    /// Goes through the generic bool reader with an explicit false default, so the restart flow is
    /// not allowed unless the key enables it.
    /// </summary>
    public async Task<bool> IsRestartFlowAllowed(CancellationToken ct = default)
    {
        return await GetFeatureConfigBoolValue(FeatureConfigConsts.ServiceRestartCheckEnabled, ct,false);
    }
}
