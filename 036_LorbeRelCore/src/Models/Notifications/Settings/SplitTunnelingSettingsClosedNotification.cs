using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Reports split tunnelling settings being closed.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public sealed class SplitTunnelingSettingsClosedNotification : Event
    {
        /// <summary>
        /// Represents the split tunneling selected mode (regular or inverted)
        /// Possible values: "regular" or "inverted"
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Represents the number of applications in split tunnel list
        /// Possible values: any number from [0,100]
        /// </summary>
        public int AppCount { get; }

        /// <summary>
        /// AppCount is not checked against the documented range.
        /// </summary>
        public SplitTunnelingSettingsClosedNotification(string label, int appCount)
        {
            Label = label;
            AppCount = appCount;
        }
    }
}
