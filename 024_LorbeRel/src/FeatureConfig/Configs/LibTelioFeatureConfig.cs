/*
 * Reports the "LibTelioConfig" key through the FeatureConfigBase IsEnabled helper, passing false
 * as its last argument. The same key routes payloads to LibTelioConfigStorage in
 * AdditionalDataConfigValidator.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs;

public class LibTelioFeatureConfig : FeatureConfigBase, ILibTelioFeatureConfig
{
    public LibTelioFeatureConfig(IFeatureConfig featureConfig)
        : base(featureConfig)
    {
    }

    public async Task<bool> IsEnabled(CancellationToken ct = default) => await IsEnabled("LibTelioConfig", ct, false);
}
