/*
 * Wraps a notification-center payload with optional show and interaction analytics events, and
 * exposes flattened views of its nested message. Each property walks the chain with
 * null-conditional access. It falls back to an empty array, an empty string or false, except
 * CtaName, which stays nullable.
 */
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.NotificationCenter;

public sealed record PushNotificationInfo(NotificationCenterPayload Payload, NotificationAnalyticsEvent? ShowAnalytics,
    NotificationAnalyticsEvent? InteractionAnalytics)
{
    public Contracts.Action[] Actions => Payload.Message?.UserNotification?.Actions ?? [];

    public string Title => Payload.Message?.UserNotification?.Title ?? string.Empty;

    public string Body => Payload.Message?.UserNotification?.Body ?? string.Empty;

    public string MessageId => Payload.Message?.Data?.Metadata?.MessageId ?? string.Empty;

    public string? CtaName => Payload.Message?.Data?.Event?.Attributes?.CtaName;

    /// <summary>
    /// Recomputed from Title on every read.
    /// </summary>
    public string AnalyticsLabel => Title.LeaveOnlyLetters();

    public string NotificationImage => Payload.Message?.Data?.Event?.Attributes?.Icon ?? string.Empty;

    public bool Trusted => Payload.Message?.Data?.Event?.Attributes?.Trusted ?? false;
}
