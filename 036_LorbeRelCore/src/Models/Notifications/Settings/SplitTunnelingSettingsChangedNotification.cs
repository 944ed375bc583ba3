/*
 * Obsolete-marked event carrying only the split tunneling action string; the constructor stores it
 * unchecked, so values outside the documented three are kept as given.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class SplitTunnelingSettingsChangedNotification : Event
    {
        /// <summary>
        /// Represents the action performed
        /// Possible values:  "disabled","regular_mode","inverted_mode"
        /// </summary>
        public string Action { get; }

        public SplitTunnelingSettingsChangedNotification(string action)
        {
            Action = action;
        }
    }
}
