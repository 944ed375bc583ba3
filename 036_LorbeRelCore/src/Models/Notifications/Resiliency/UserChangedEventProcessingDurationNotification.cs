using System;

namespace LorbeRel.Core.Models.Notifications.Resiliency
{
    /// <summary>
    /// Duration range is documented only; values are stored unchecked.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UserChangedEventProcessingDurationNotification : Event
    {
        /// <summary>
        /// Duration in seconds. At least 1 second, and at most 3 hours (3600 seconds * 3).
        /// </summary>
        public int Duration { get; }

        public UserChangedEventProcessingDurationNotification(int duration)
        {
            Duration = duration;
        }
    }
}
