/*
 * Arguments for a notification action: the group, a string dictionary of arguments and optional
 * analytics data. Two instances are equal when the group, the analytics data and the dictionary
 * contents match, the last judged by CollectionExtensions.CompareDictionary.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class NotificationActionArgs
{
    /// <summary>
    /// The analytics data is null when the argument is left out.
    /// </summary>
    public NotificationActionArgs(string group, Dictionary<string, string> arguments, NotificationAnalyticsData notificationAnalyticsData = default)
    {
        Group = group;
        NotificationAnalyticsData = notificationAnalyticsData;
        Arguments = arguments;
    }

    public string Group { get; }
    public NotificationAnalyticsData NotificationAnalyticsData { get; set; }
    public Dictionary<string, string> Arguments { get; }
    public override bool Equals(object obj)
    {
        var other = obj as NotificationActionArgs;
        return Equals(Group, other?.Group)
               && Equals(NotificationAnalyticsData, other?.NotificationAnalyticsData)
               && LorbeRel.Shared.CollectionExtensions.CompareDictionary(Arguments, other?.Arguments);
    }

    public override int GetHashCode()
    {
        return (Group, NotificationAnalyticsData, Arguments).GetHashCode();
    }
}
