/*
 * Tells callers whether DNS failure tracking is turned on by reading the DnsFailuresEnabled flag
 * through the shared feature config base.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs
{
    public class DnsFailuresFeatureConfig : FeatureConfigBase, IDnsFailuresFeatureConfig
    {
        public DnsFailuresFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
        {
        }


        public async Task<bool> IsDnsFailuresTrackingEnabled(CancellationToken ct = default)
        {
            // The trailing false is the fallback, so tracking stays off unless the setting enables
            // it.
            return await IsEnabled(nameof(FeatureConfigValueKeys.DnsFailuresEnabled), ct, false);
        }
    }
}
