/*
 * Describes the running app's processor architecture, Windows version, release channel and app
 * version, which FeatureConfigProvider matches against each setting's targeting filters.
 */
using FeatureConfig.Core.Enums;
using System;

namespace FeatureConfig
{
    public class AppEnvironment
    {
        public ArchitectureType Architecture { get; set; }
        public PlatformVersion Windows { get; set; }
        public ChannelType Channel { get; set; }
        public Version AppVersion { get; set; }
    }
}
