/*
 * Builds the item names and labels under which in-app notification clicks are reported. GetLabel
 * picks the first non-blank value among the explicit analytics label, the title and the message
 * id; the title and message id are passed through LeaveOnlyLetters. GetItemName adds a prefix for
 * the click source and a suffix for the origin.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public static class NotificationAnalyticsLabelFormatter
{
    public static string GetItemName(InAppInteractiveNotificationClickedSource source, string label, NotificationOrigin notificationOrigin)
    {
        // A blank label gives an empty name, with no prefix or origin added.
        if (string.IsNullOrWhiteSpace(label))
        {
            return string.Empty;
        }

        var prefix = GetItemNamePrefix(source);
        var origin = notificationOrigin switch
        {
            NotificationOrigin.NotificationCenter => "NC",
            NotificationOrigin.Braze => "braze",
            _ => "app",
        };

        // For example, a List click on label Promo from the notification center gives
        // list_Promo_from_NC. An unmapped source adds no prefix, and an unmapped origin gives
        // _from_app.
        return $"{prefix}{label}_from_{origin}";
    }

    public static string GetLabel(string analyticsLabel, string title, string messageId)
    {
        if (!string.IsNullOrWhiteSpace(analyticsLabel))
        {
            return analyticsLabel;
        }

        if (!string.IsNullOrWhiteSpace(title))
        {
            return title.LeaveOnlyLetters();
        }

        return string.IsNullOrWhiteSpace(messageId) ? string.Empty : messageId.LeaveOnlyLetters();
    }

    private static string GetItemNamePrefix(InAppInteractiveNotificationClickedSource source)
    {
        return source switch
        {
            InAppInteractiveNotificationClickedSource.Small => "small_",
            InAppInteractiveNotificationClickedSource.List => "list_",
            InAppInteractiveNotificationClickedSource.Large => "large_",
            InAppInteractiveNotificationClickedSource.Push => "push_",
            _ => string.Empty,
        };
    }
}
