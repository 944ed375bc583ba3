/*
 * Obsolete-marked snooze-cancel event with two constructors: one records the UI plus initial and
 * snooze durations, the other only the UI.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiSnoozeCancelNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public TimeSpan InitialDuration { get; }

        public TimeSpan SnoozeDuration { get; }

        public UiSnoozeCancelNotification(string ui, TimeSpan initialDuration, TimeSpan snoozeDuration)
        {
            Ui = ui;
            InitialDuration = initialDuration;
            SnoozeDuration = snoozeDuration;
        }

        /// <summary>
        /// Both durations stay at TimeSpan's default, TimeSpan.Zero, so readers cannot tell zero
        /// durations from unset ones.
        /// </summary>
        public UiSnoozeCancelNotification(string ui)
        {
            Ui = ui;
        }
    }
}
