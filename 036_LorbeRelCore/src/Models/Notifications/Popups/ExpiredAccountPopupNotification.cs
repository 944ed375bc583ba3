namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Expired account popup notification.
    /// </summary>
    public sealed class ExpiredAccountPopupNotification : Event
    {
        /// <summary>
        /// Constructs a expired account popup notification.
        /// </summary>
        public ExpiredAccountPopupNotification()
        {
        }
    }
}
