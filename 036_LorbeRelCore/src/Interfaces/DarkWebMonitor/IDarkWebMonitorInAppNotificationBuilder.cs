/*
 * Builds the in-app notification data for a given email address that was found leaked.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Interfaces.DarkWebMonitor;

public interface IDarkWebMonitorInAppNotificationBuilder
{
    InAppNotificationData CreateLeakedEmailNotification(string email);
}
