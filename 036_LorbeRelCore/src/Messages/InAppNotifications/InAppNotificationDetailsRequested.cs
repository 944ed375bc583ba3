/*
 * Readonly struct event wrapping one in-app notification, set at construction and exposed through
 * a getter only.
 */
namespace LorbeRel.Core.Messages.InAppNotifications;

using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

public readonly struct InAppNotificationDetailsRequested(InAppNotificationData notification) : IBaseEvent
{
    public InAppNotificationData Notification { get; } = notification;
}
