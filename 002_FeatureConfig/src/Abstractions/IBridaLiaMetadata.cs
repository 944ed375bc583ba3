using System;

namespace FeatureConfig.Abstractions
{
    /// <summary>
    /// The running app's version and update channel, which remote settings are matched against.
    /// </summary>
    public interface IBridaLiaMetadata
    {
        Version AppVersion();
        string ChannelName();
    }
}
