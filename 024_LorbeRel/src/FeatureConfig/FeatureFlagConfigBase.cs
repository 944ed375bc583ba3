/*
 * Holds the feature configuration reader and gives subclasses one protected bool lookup that
 * forwards the key, token and default value unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.AttributeFilters;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig
{
    /// <summary>
    /// Base for flag lookups over ILorbeRelFeatureConfig.
    /// </summary>
    public class FeatureFlagConfigBase
    {
        private readonly ILorbeRelFeatureConfig _featureConfig;

        protected FeatureFlagConfigBase(ILorbeRelFeatureConfig featureConfig)
        {
            _featureConfig = featureConfig;
        }

        /// <summary>
        /// Subclasses that want true as the default must pass it explicitly; otherwise false is
        /// sent.
        /// </summary>
        protected async Task<bool> IsEnabled(string featureName, CancellationToken ct = new CancellationToken(), bool defaultValue = false)
            => await _featureConfig.GetFeatureConfigBoolValue(featureName, ct, defaultValue);
    }
}
