/*
 * Lists steps of a connection that are tagged for analytics, numbered 0 to 5.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Notifications.Connection
{
    public enum ConnectionStepType
    {
        /// <summary>
        /// nameof makes each analytics text equal its member name at compile time, so renaming a
        /// member changes the text it reports.
        /// </summary>
        [AnalyticsDescription(nameof(RapidState))]
        RapidState,

        [AnalyticsDescription(nameof(VpnConnectionService))]
        VpnConnectionService,

        [AnalyticsDescription(nameof(ValsaliaService))]
        ValsaliaService,

        [AnalyticsDescription(nameof(ValsaliaServiceEnd))]
        ValsaliaServiceEnd,

        /// <summary>
        /// Started, which follows this member, is 5 and carries no AnalyticsDescription.
        /// </summary>
        [AnalyticsDescription(nameof(VpnConnectionManagerProxy))]
        VpnConnectionManagerProxy,

        // Members the application's callers use
        Started
    }
}
