namespace FeatureConfig.Core.Interfaces
{
    /// <summary>
    /// The app's own check of a setting's additional data; false rejects the whole config.
    /// </summary>
    public interface ICustomValidator
    {
        bool Validate(object instance, string featureName);
    }
}
