/*
 * Builds in-app notification data for a leaked email from a notification center payload; the
 * result is nullable.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IDarkWebMonitorInAppNotificationBuilder
{
    Task<InAppNotificationData?> CreateLeakedEmailNotification(NotificationCenterPayload payload);
}
