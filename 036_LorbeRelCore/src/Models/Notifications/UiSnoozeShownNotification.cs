using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports that the pause option was shown.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiSnoozeShownNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public UiSnoozeShownNotification(string ui)
        {
            Ui = ui;
        }
    }
}
