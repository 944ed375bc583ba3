namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Sealed Event with a FromSettings flag that is false when the constructor argument is left
    /// out.
    /// </summary>
    public sealed class RestartAfterUpdateNotificationClickedMessagingBusEvent : Event
    {
        public bool FromSettings { get; }

        public RestartAfterUpdateNotificationClickedMessagingBusEvent(bool fromSettings = false)
        {
            FromSettings = fromSettings;
        }
    }
}
