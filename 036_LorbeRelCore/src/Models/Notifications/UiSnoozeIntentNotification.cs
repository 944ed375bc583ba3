using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports an intent to pause with the chosen duration.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiSnoozeIntentNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public TimeSpan InitialDuration { get; }

        public UiSnoozeIntentNotification(string ui, TimeSpan initialDuration)
        {
            Ui = ui;
            InitialDuration = initialDuration;
        }
    }
}
