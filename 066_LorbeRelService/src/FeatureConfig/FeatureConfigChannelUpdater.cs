/*
 * Pushes a single update channel to every injected feature configuration, in array order. With an
 * empty array, SetUpdateChannels does nothing.
 */
using FeatureConfig.Abstractions;

namespace LorbeRel.Service.FeatureConfig
{
    public class FeatureConfigChannelUpdater : IFeatureConfigChannelUpdater
    {
        private readonly IFeatureConfig[] _featureConfigs;

        public FeatureConfigChannelUpdater(IFeatureConfig[] featureConfigs)
        {
            _featureConfigs = featureConfigs;
        }

        public void SetUpdateChannels(string channel)
        {
            foreach (var featureConfig in _featureConfigs)
            {
                // An exception from one config ends the loop, so the configs after it keep their
                // previous channel.
                featureConfig.UpdateChannel(channel);
            }
        }
    }
}
