/*
 * Typed setting: Os, Architecture and Channel are enum arrays instead of the comma-separated
 * strings of SettingDto, and AppVersion is a VersionComparator.
 */
using FeatureConfig.Core.Enums;
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Core.Model
{
    public class Setting
    {
        public object Value { get; set; }
        public int Weight { get; set; }
        public PlatformVersion[] Os { get; set; }
        public ArchitectureType[] Architecture { get; set; }
        public VersionComparator AppVersion { get; set; }
        public ChannelType[] Channel { get; set; }
        public JObject Additional { get; set; }
    }
}
