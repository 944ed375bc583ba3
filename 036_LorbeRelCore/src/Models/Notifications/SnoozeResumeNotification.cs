using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports that a paused connection resumed.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public sealed class SnoozeResumeNotification : Event
    {
        /// <summary>
        /// Represents if the event has been triggered automatically or manually by the user. 
        /// Possible values: 0 or 1
        /// </summary>
        public bool Auto { get; private set; }

        /// <summary>
        /// Stored as a bool even though the summary lists 0 or 1.
        /// </summary>
        public SnoozeResumeNotification(bool auto)
        {
            Auto = auto;
        }
    }
}
