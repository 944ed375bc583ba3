/*
 * Contract for creating a feature-config provider for a named configuration.
 */
namespace FeatureConfig.Interfaces
{
    public interface IFeatureConfigFactory
    {
        IFeatureConfigProvider CreateConfig(string configName);
    }
}
