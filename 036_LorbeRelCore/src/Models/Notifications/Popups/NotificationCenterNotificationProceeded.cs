/*
 * Adds an action name to the title and origin, plus an optional analytics event set via init.
 * Category and display action stay null.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class NotificationCenterNotificationProceeded : BaseNotificationCenterNotification
{
    public NotificationCenterNotificationProceeded(
        string notificationTitle,
        string actionName,
        NotificationOrigin origin) : base(notificationTitle, origin)
    {
        ActionName = actionName;
    }

    public string ActionName { get; }

    public AnalyticsEvent AnalyticsEvent { get; init; }
}
