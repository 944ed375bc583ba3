/*
 * Sealed event pairing an in-app notification with the clicked-source value that opened its
 * details; both are set once in the constructor and are read-only.
 */
namespace LorbeRel.Core.Messages.InAppNotifications;

using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

public sealed class InAppNotificationDetailsOpened(
    InAppNotificationData notification,
    InAppInteractiveNotificationClickedSource sourceType) : IEvent
{
    public InAppNotificationData Notification { get; } = notification;

    public InAppInteractiveNotificationClickedSource SourceType { get; } = sourceType;
}
