/*
 * Carries a refresh interval that FeatureConfigProvider passes on to the cache provider it builds.
 */
using System;

namespace FeatureConfig.Core.Model
{
    public class ConfigSettings
    {
        public TimeSpan RefreshTimeSpan { get; set; }
    }
}
