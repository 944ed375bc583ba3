/*
 * Counterpart of the apps-added event, with the same single read-only integer Value, used for
 * removal.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class SplitTunnelingAppsRemovedNotification : Event
    {
        public int Value { get; }

        public SplitTunnelingAppsRemovedNotification(int value)
        {
            Value = value;
        }
    }
}
