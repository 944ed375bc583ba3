/*
 * Release channels a setting can target. The mapper looks each one up by its Description text.
 * NotSupported has no description, so it is the fallback that MapSettings filters out.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums
{
    public enum ChannelType
    {
        NotSupported,
        [Description("default")] Default,
        [Description("channel-1")] Channel1,
        [Description("channel-4")] Channel4,
        [Description("channel-5")] Channel5,
        [Description("channel-10")] Channel10,
        [Description("channel-23")] Channel23,
        [Description("channel-25")] Channel25,
        [Description("channel-33")] Channel33,
        [Description("channel-50")] Channel50,
        [Description("channel-beta")] ChannelBeta
    }
}
