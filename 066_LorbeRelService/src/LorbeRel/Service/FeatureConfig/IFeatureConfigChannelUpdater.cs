namespace LorbeRel.Service.FeatureConfig
{
    /// <summary>
    /// Points the feature configs at an update channel.
    /// </summary>
    public interface IFeatureConfigChannelUpdater
    {
        void SetUpdateChannels(string channel);
    }
}
