namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Expired account tray notification.
    /// </summary>
    public sealed class ExpiredAccountTrayNotification : Event
    {
        /// <summary>
        /// Constructs a expired account tray notification.
        /// </summary>
        public ExpiredAccountTrayNotification()
        {
        }
    }
}
