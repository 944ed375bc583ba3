/*
 * Identifies an expired in-app notification by its Guid, which has a public setter and so can
 * change after construction.
 */
using System;

namespace LorbeRel.Core.Messages.InAppNotifications
{
    public struct InAppNotificationExpiredMessage
    {
        public InAppNotificationExpiredMessage(Guid expiredNotificationGuid)
        {
            ExpiredNotificationGuid = expiredNotificationGuid;
        }

        public Guid ExpiredNotificationGuid { get; set; }
    }
}
