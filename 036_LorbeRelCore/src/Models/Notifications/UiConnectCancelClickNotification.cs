using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a click cancelling a connect.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiConnectCancelClickNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        public UiConnectCancelClickNotification(string ui)
        {
            Ui = ui;
        }
    }
}
