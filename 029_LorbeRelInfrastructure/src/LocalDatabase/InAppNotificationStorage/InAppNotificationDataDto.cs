using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.LocalDatabase;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.LocalDatabase.InAppNotificationStorage;

/// <summary>
/// The stored form of an in-app notification; members carry InAppNotificationData's names, so the
/// mapper (InAppNotificationProfile) maps them both ways.
/// </summary>
[OrderField(nameof(Created))]
public class InAppNotificationDataDto : LiteDbItem
{
    public int UserId { get; set; }

    public InAppNotificationType Type { get; set; }

    public InAppNotificationEventType? InAppNotificationType { get; set; }

    public AppNotification AppNotification { get; set; }

    public DateTime Created { get; set; }

    public AckTrackTypes Tracked { get; set; }

    public InAppNotificationState State { get; set; }

    public bool Trusted { get; set; }

    public string UserLocale { get; set; }

    public NotificationOrigin Origin { get; set; }

    public bool DeleteOnInteraction { get; set; }

    public string MessageId { get; set; }

    public AnalyticsEvent ShowAnalytics { get; set; }

    public AnalyticsEvent InteractionAnalytics { get; set; }
}
