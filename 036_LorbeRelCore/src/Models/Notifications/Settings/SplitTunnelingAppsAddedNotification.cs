/*
 * Obsolete-marked event holding one integer Value, set in the constructor, for split tunneling
 * apps being added.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class SplitTunnelingAppsAddedNotification : Event
    {
        public int Value { get; }

        public SplitTunnelingAppsAddedNotification(int value)
        {
            Value = value;
        }
    }
}
