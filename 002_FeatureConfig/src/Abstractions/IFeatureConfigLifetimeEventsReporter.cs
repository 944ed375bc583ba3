namespace FeatureConfig.Abstractions
{
    /// <summary>
    /// Told what each refresh of a config file found.
    /// </summary>
    public interface IFeatureConfigLifetimeEventsReporter
    {
        void UpdateFound(string fileName, string version);
        void UpdateNotFound(string fileName, string version);
        void HashContentInvalid(string fileName, int contentLength, bool hasLastModified);
        void LastModifiedMissing(string fileName);
    }
}
