/*
 * Lists configuration origins, and the same-named ConfigSource members carry the same analytics
 * codes.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Notifications.RemoteConfig
{
    public enum RemoteConfigType
    {
        [AnalyticsDescription("625zkur853")]
        Local,

        [AnalyticsDescription("364cdpd774")]
        Remote,

        [AnalyticsDescription("734dvhf624")]
        Default
    }
}
