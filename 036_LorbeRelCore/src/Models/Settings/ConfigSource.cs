/*
 * Lists configuration origins. Default is 0 here but 2 in RemoteConfigType, so convert between the
 * two by name, not by number.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Settings
{
    public enum ConfigSource
    {
        [AnalyticsDescription("734dvhf624")]
        Default,

        [AnalyticsDescription("625zkur853")]
        Local,

        [AnalyticsDescription("364cdpd774")]
        Remote,

        [AnalyticsDescription("669gav128")]
        Cache
    }
}
