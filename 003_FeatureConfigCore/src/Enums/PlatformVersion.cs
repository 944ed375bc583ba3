/*
 * Operating system versions a setting can target, covering Windows and macOS. Each is keyed by a
 * lowercase Description string such as "win10" or "macos11.6". Lookup is by exact string, so
 * "Win10" matches nothing. NotSupported, the first member, is what unmatched text yields, and it
 * is then discarded.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums
{
    public enum PlatformVersion
    {
        NotSupported,
        [Description("win7")] Windows7,
        [Description("win8.1")] Windows81,
        [Description("win10")] Windows10,
        [Description("win11")] Windows11,
        [Description("macos10.10")] MacOs1010,
        [Description("macos10.11")] MacOs1011,
        [Description("macos10.12")] MacOs1012,
        [Description("macos10.13")] MacOs1013,
        [Description("macos10.14")] MacOs1014,
        [Description("macos10.15")] MacOs1015,
        [Description("macos11.0")] MacOs110,
        [Description("macos11.1")] MacOs111,
        [Description("macos11.2")] MacOs112,
        [Description("macos11.3")] MacOs113,
        [Description("macos11.4")] MacOs114,
        [Description("macos11.5")] MacOs115,
        [Description("macos11.6")] MacOs116,
        [Description("macos12.0")] MacOs120
    }
}
