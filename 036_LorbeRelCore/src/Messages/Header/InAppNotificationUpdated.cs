/*
 * Sealed event carrying one InAppNotificationData, passed in at construction and exposed through a
 * getter only.
 */
namespace LorbeRel.Core.Messages.Header;

using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

public sealed class InAppNotificationUpdated(InAppNotificationData notification) : IBaseEvent
{
    public InAppNotificationData Notification { get; } = notification;
}
