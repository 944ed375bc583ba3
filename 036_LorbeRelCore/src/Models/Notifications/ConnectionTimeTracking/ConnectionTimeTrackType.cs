/*
 * Lists timed phases of connecting and disconnecting, each tagged with a literal analytics code
 * and a MultiDescription text.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Notifications.ConnectionTimeTracking
{
    /// <summary>
    /// The analytics codes are string literals, so they stay fixed when members are renamed or
    /// reordered, while texts built with nameof follow renames.
    /// </summary>
    public enum ConnectionTimeTrackType
    {
        /// <summary>
        /// PickServer is the only member whose MultiDescription differs from its own name, and
        /// every other member uses nameof.
        /// </summary>
        [AnalyticsDescription("530fxbd34")]
        [MultiDescription("ServerPickup")]
        PickServer,

        [AnalyticsDescription("662lfmg139")]
        [MultiDescription(nameof(GetTechnologyConfiguration))]
        GetTechnologyConfiguration,

        [AnalyticsDescription("830nsjd40")]
        [MultiDescription(nameof(VpnConnect))]
        VpnConnect,

        [AnalyticsDescription("767bhky245")]
        [MultiDescription(nameof(DisableIPV6))]
        DisableIPV6,

        [AnalyticsDescription("997cfdn617")]
        [MultiDescription(nameof(EnableLeakProtection))]
        EnableLeakProtection,

        [AnalyticsDescription("385cnai878")]
        [MultiDescription(nameof(EnableIPV6))]
        EnableIPV6,

        [AnalyticsDescription("561tzfe16")]
        [MultiDescription(nameof(DisableLeakProtection))]
        DisableLeakProtection,

        [AnalyticsDescription("223fckf73")]
        [MultiDescription(nameof(CancelConnection))]
        CancelConnection,

        [AnalyticsDescription("523hbpd479")]
        [MultiDescription(nameof(BuildConfig))]
        BuildConfig
    }
}
