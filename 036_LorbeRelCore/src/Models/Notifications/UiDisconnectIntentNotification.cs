using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a disconnect intent from the UI.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiDisconnectIntentNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public UiDisconnectIntentNotification(string ui)
        {
            Ui = ui;
        }
    }
}
