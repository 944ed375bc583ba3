using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a press on the pause control; not marked obsolete, unlike its siblings.
    /// </summary>
    public class UiSnoozePressedNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public TimeSpan InitialDuration { get; }

        public UiSnoozePressedNotification(string ui, TimeSpan initialDuration)
        {
            Ui = ui;
            InitialDuration = initialDuration;
        }
    }
}
