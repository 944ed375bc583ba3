namespace BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;

/// <summary>
/// Checks a feature-config section beyond its schema.
/// </summary>
public interface ICustomValidator
{
    bool Validate(object instance, string featureName);
}
