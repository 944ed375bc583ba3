/*
 * Describes one toast notification: its text, default action arguments, analytics data, buttons,
 * an optional image and grouping ids. Equality compares these values field by field. For the
 * image, the analytics data and each action, the comparison uses the Equals overrides of
 * NotificationImage, NotificationAnalyticsData and NotificationAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class Notification
{
    public Notification()
    {
    }

    /// <summary>
    /// Passes the shared fields to the seven-argument constructor, then sets the image.
    /// </summary>
    public Notification(string title, string content, string defaultActionArguments, NotificationAnalyticsData notificationAnalyticsData, IEnumerable<NotificationAction> actions, string messageId, string group, NotificationImage notificationImage): this(title, content, defaultActionArguments, notificationAnalyticsData, actions, messageId, group)
    {
        NotificationImage = notificationImage;
    }

    public Notification(string title, string content, string defaultActionArguments, NotificationAnalyticsData notificationAnalyticsData, IEnumerable<NotificationAction> actions, string messageId, string group)
    {
        Title = title;
        Content = content;
        DefaultActionArguments = defaultActionArguments;
        NotificationAnalyticsData = notificationAnalyticsData;
        Actions = actions;
        MessageId = messageId;
        Group = group;
    }

    public string Title { get; set; }

    public string Content { get; set; }

    public string DefaultActionArguments { get; set; }

    public NotificationImage NotificationImage { get; set; }

    /// <summary>
    /// The picture shown in place of the app logo, kept as the notification's AppLogoOverride image.
    /// </summary>
    public Uri? AppLogoOverrideImage
    {
        // Returns null when the held image is of any other type, even though NotificationImage is
        // set.
        get => NotificationImage?.ImageType == NotificationImageTypes.AppLogoOverride ? NotificationImage.Uri : null;
        // Setting a value replaces whatever image is held, and setting null clears the image
        // whatever its type.
        set => NotificationImage = value is null ? null : new NotificationImage(value, NotificationImageTypes.AppLogoOverride);
    }

    public NotificationAnalyticsData NotificationAnalyticsData { get; set; }

    public string MessageId { get; set; }

    public string Group { get; set; }

    public bool KeepOnScreen { get; set; }

    /// <summary>
    /// Starts as an empty list, so a default-constructed instance has a sequence ready for Equals
    /// to compare.
    /// </summary>
    public IEnumerable<NotificationAction> Actions { get; set; } = new List<NotificationAction>();
    public override bool Equals(object obj)
    {
        var other = obj as Notification;
        // The static object.Equals handles a null on either side and otherwise calls the left
        // value's own Equals. Actions must match element by element in order, and KeepOnScreen is
        // not compared.
        return Equals(Title, other?.Title)
               && Equals(Content, other?.Content)
               && Equals(DefaultActionArguments, other?.DefaultActionArguments)
               && Equals(MessageId, other?.MessageId)
               && Equals(Group, other?.Group)
               && Equals(NotificationImage, other?.NotificationImage)
               && Equals(NotificationAnalyticsData, other?.NotificationAnalyticsData)
               && Actions.SequenceEqual(other.Actions);
    }

    public override int GetHashCode()
    {
        // KeepOnScreen is left out of the hash as well.
        return (Title, Content, DefaultActionArguments, MessageId, Group, NotificationImage, NotificationAnalyticsData,Actions).GetHashCode();
    }

    public override string ToString()
    {
        // The image, the actions and KeepOnScreen are not printed.
        return $"{Title} - {Content} - {MessageId} - {Group} - {DefaultActionArguments}\nAnalytics:{NotificationAnalyticsData}";
    }
}
