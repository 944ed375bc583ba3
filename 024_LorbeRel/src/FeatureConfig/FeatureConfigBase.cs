/*
 * Base class for typed feature-flag accessors. Derived classes call these protected helpers with a
 * feature name. Each helper forwards to IFeatureConfig.GetValue<T> for bool, string, int or uint,
 * with its own fallback.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig;

public abstract class FeatureConfigBase
{
    private readonly IFeatureConfig _featureConfig;

    protected FeatureConfigBase(IFeatureConfig featureConfig)
        => _featureConfig = featureConfig;

    /// <summary>
    /// Falls back to false unless a default is given. The token comes before the default, so a
    /// caller that sets only the default must name that argument.
    /// </summary>
    protected Task<bool> IsEnabled(
        string featureName,
        CancellationToken ct = default,
        bool defaultValue = false)
        => _featureConfig.GetValue<bool>(featureName, ct, defaultValue);

    protected Task<string> GetStringValue(
        string featureName,
        CancellationToken ct = default,
        string defaultValue = "")
        => _featureConfig.GetValue<string>(featureName, ct, defaultValue);

    protected Task<int> GetIntValue(
        string featureName,
        CancellationToken ct = default,
        int defaultValue = 0)
        => _featureConfig.GetValue<int>(featureName, ct, defaultValue);

    /// <summary>
    /// Reads the value as an unsigned 32-bit integer, with 0 as the fallback.
    /// </summary>
    protected Task<uint> Get32IntValue(
        string featureName,
        CancellationToken ct = default,
        uint defaultValue = 0)
        => _featureConfig.GetValue<uint>(featureName, ct, defaultValue);
}
