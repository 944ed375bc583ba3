/*
 * Obsolete-marked marker event with no data; only its type is meaningful.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    [Obsolete("Remove once Google analytics are phased out")]
    public sealed class SplitTunnelingModeChangedNotification : Event { }
}
