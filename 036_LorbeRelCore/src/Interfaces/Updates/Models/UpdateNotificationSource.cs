using System;

namespace LorbeRel.Core.Interfaces.Updates.Models
{
    /// <summary>
    /// UpdateNotificationSource: Only here to provide fallback in case updater service is not functioning or disabled
    /// </summary>
    [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public enum UpdateNotificationSource
    {
        /// <summary>
        /// Values are positional, so reordering them changes any stored or compared numbers.
        /// </summary>
        Sandbox,
        UpdaterService,
        Legacy,

        // Members the application's callers use
        BackgroundService,
        Old,
        Widget
    }
}
