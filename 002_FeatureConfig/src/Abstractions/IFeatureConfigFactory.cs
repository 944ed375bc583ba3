/*
 * Declares creation of a feature configuration from a configuration name.
 */
namespace FeatureConfig.Abstractions
{
    public interface IFeatureConfigFactory
    {
        IFeatureConfig Create(string configName);
    }
}
