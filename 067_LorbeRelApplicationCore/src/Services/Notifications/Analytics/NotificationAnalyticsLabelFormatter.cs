/*
 * Builds analytics names for in-app notifications. GetLabel picks a label from an explicit
 * analytics label, then the title, then the message id. GetItemName turns a label into an item
 * name by adding a prefix for the source and a suffix for the origin. An empty result means there
 * is nothing to name.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class NotificationAnalyticsLabelFormatter
{
    /// <summary>
    /// Example: FromList, "Promo" and Browser give "list_Promo_from_NC". A null or whitespace label
    /// returns an empty string, which callers use to skip the analytics call.
    /// </summary>
    public static string GetItemName(InAppInteractiveNotificationClickedSource source, string label, NotificationOrigin notificationOrigin)
    {
        if (string.IsNullOrWhiteSpace(label))
            return string.Empty;

        var itemNamePrefix = GetItemNamePrefix(source);
        var origin = notificationOrigin == NotificationOrigin.Browser ? "NC" : "app";
        return itemNamePrefix + label + "_from_" + origin;
    }

    /// <summary>
    /// analyticsLabel is returned unchanged. The title and messageId fallbacks pass through
    /// LeaveOnlyLetters, and if all three are blank the result is an empty string.
    /// </summary>
    public static string GetLabel(string analyticsLabel, string title, string messageId)
    {
        if (!string.IsNullOrWhiteSpace(analyticsLabel))
        {
            return analyticsLabel;
        }

        if (!string.IsNullOrWhiteSpace(title))
        {
            return StringExtensions.LeaveOnlyLetters(title);
        }

        return string.IsNullOrWhiteSpace(messageId) ? string.Empty : StringExtensions.LeaveOnlyLetters(messageId);
    }

    /// <summary>
    /// An unlisted source gets no prefix, so "Promo" from the app becomes "Promo_from_app".
    /// </summary>
    private static string GetItemNamePrefix(InAppInteractiveNotificationClickedSource source)
    {
        switch (source)
        {
            case InAppInteractiveNotificationClickedSource.FromSmallNotification:
                return "small_";
            case InAppInteractiveNotificationClickedSource.FromList:
                return "list_";
            case InAppInteractiveNotificationClickedSource.FromBigNotification:
                return "large_";
            case InAppInteractiveNotificationClickedSource.FromPush:
                return "push_";
            default:
                return string.Empty;
        }
    }
}
