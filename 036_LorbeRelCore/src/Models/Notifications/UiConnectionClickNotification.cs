using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a connect click in the UI.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class UiConnectionClickNotification : Event
    {
        /// <summary>
        /// Represents the interface the event is related to. 
        /// </summary>
        public string Ui { get; }

        /// <summary>
        /// Represents <Code>true</Code> if the parameter above is ==QuickConnect, Empty of <code>null</code> or <code>false</code> otherwise
        /// </summary>
        public string Auto { get; }

        /// <summary>
        /// Represents the handshake process success or failure (1 or 0)
        /// </summary>
        public string Label { get; }

        public UiConnectionClickNotification(string ui, string auto, string label = null)
        {
            Ui = ui;
            Auto = auto;
            Label = label;

            // Marks this event as starting a session, unlike the other events shown.
            IsSessionStarter = true;
        }
    }
}
