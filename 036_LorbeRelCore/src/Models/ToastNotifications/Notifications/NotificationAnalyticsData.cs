/*
 * Analytics data for a notification: a label, an action and a fixed origin, plus optional show and
 * interaction events.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Notifications;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class NotificationAnalyticsData
{
    /// <summary>
    /// Origin defaults to App and can be set only here; Action defaults to null.
    /// </summary>
    public NotificationAnalyticsData(string label, string action = default, NotificationOrigin origin = NotificationOrigin.App)
    {
        Action = action;
        Label = label;
        Origin = origin;
    }

    public string Action { get; set; }

    public string Label { get; set; }

    public NotificationOrigin Origin { get; }

    public NotificationAnalyticsEvent? ShowAnalytics { get; set; }

    public NotificationAnalyticsEvent? InteractionAnalytics { get; set; }
    public override bool Equals(object obj)
    {
        var other = obj as NotificationAnalyticsData;
        // ShowAnalytics and InteractionAnalytics are not compared, so instances that differ only
        // in those events are equal.
        return Equals(Label, other?.Label)
               && Equals(Action, other?.Action)
               && Equals(Origin, other?.Origin);
    }

    public override int GetHashCode()
    {
        return (Action, Label, Origin).GetHashCode();
    }

    public override string ToString()
    {
        // Example: label "x" with no action and origin App gives "x---App".
        return $"{Label}-{Action}--{Origin}";
    }
}
