using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Models.InAppNotifications;

/// <summary>
/// The stored record for one in-app notification, together with its per-user and tracking state.
/// </summary>
public class InAppNotificationData
{
    public int UserId { get; set; }

    public InAppNotificationType Type { get; set; }
    public InAppNotificationEventType? InAppNotificationType { get; set; }

    public AppNotification AppNotification { get; set; }

    public DateTime Created { get; set; }

    public AckTrackTypes Tracked { get; set; }

    public Guid Id { get; set; }

    public InAppNotificationState State { get; set; }

    public bool Trusted { get; set; }
    public string UserLocale { get; set; }
    public NotificationOrigin Origin { get; set; }

    /// <summary>
    /// When true, notification will be removed from list when it is interacted with.
    /// Clear this for your notification if you still want to show it for some time.
    /// </summary>
    public bool DeleteOnInteraction { get; set; }

    /// <summary>
    /// When true, the notification is added to the list without a preview popup.
    /// </summary>
    public bool SkipPreview { get; set; }

    /// <summary>
    /// Compares only Id. A null other gives false, because a null Guid? never equals a Guid.
    /// </summary>
    public bool EqualsById(InAppNotificationData other) => other?.Id == Id;

    /// <summary>
    /// Each instance gets a new random id unless one from the server overwrites it.
    /// </summary>
    public string MessageId { get; set; } = Guid.NewGuid().ToString();

    public AnalyticsEvent ShowAnalytics { get; set; }

    public AnalyticsEvent InteractionAnalytics { get; set; }
}
