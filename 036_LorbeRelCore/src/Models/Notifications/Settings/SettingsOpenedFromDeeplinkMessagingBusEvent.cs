namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Reports settings opened through a deeplink.
    /// </summary>
    public class SettingsOpenedFromDeeplinkMessagingBusEvent : Event
    {
        /// <summary>
        /// Represents the path in the form of backend hub address corresponding to the primary settings menu
        /// </summary>
        public string Deeplink { get; }

        public SettingsOpenedFromDeeplinkMessagingBusEvent(string deeplink)
        {
            Deeplink = deeplink;
        }
    }
}
