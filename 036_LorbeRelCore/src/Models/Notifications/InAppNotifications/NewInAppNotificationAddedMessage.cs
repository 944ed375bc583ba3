/*
 * UI event carrying a newly added notification's data. Unlike most events here, it implements
 * IUiEvent rather than IEvent.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class NewInAppNotificationAddedMessage : IUiEvent
{
    public InAppNotificationData InAppNotification { get; }

    public NewInAppNotificationAddedMessage(InAppNotificationData inAppNotification)
    {
        InAppNotification = inAppNotification;
    }
}
