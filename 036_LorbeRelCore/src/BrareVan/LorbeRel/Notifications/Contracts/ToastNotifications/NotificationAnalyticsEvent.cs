using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

/// <summary>
/// The analytics event sent when a notification is shown or used. It travels inside a toast's
/// packed arguments, so reading it back goes through the constructor.
/// </summary>
[method: JsonConstructor]
public readonly struct NotificationAnalyticsEvent(ItemType analyticsItemType, string itemName, string? fromReference = null, string? value = null)
{
    public ItemType AnalyticsItemType { get; } = analyticsItemType;

    public string ItemName { get; } = itemName;

    public string? FromReference { get; } = fromReference;

    public string? Value { get; } = value;
}
