/*
 * Sealed Event subclass carrying one read-only flag, FromSettings, fixed at construction.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class RestartAfterUpdateNotificationClickedNotification : Event
    {
        public bool FromSettings { get; }

        /// <summary>
        /// Calling without an argument leaves FromSettings false.
        /// </summary>
        public RestartAfterUpdateNotificationClickedNotification(bool fromSettings = false)
        {
            FromSettings = fromSettings;
        }
    }
}
