/*
 * Builds InAppNotificationData through chained extension methods that change the passed instance
 * and return that same instance. New fills in the identity fields. Every setter except OfType
 * first creates the nested AppNotification if it is missing, so the setters can be called in any
 * order after New. The action helpers append to the Actions or CloseActions lists, which are
 * created when first needed, while WithWebUrlActions replaces the Actions list outright.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using System;
using System.Collections.Generic;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.Services.InAppNotifications;

public static class InAppNotificationBuilder
{
    /// <summary>
    /// Id and MessageId are two separate fresh GUIDs, the second stored as a string; Created is
    /// stamped in UTC at build time.
    /// </summary>
    public static InAppNotificationData New(NotificationOrigin origin = NotificationOrigin.Outside)
    {
        return new InAppNotificationData
        {
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            Origin = origin,
            Created = DateTime.UtcNow,
        };
    }

    public static InAppNotificationData WithWebUrlActions(this InAppNotificationData inAppNotificationData, string name, string deepLink)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        // Assigns a new one-item list, so actions added earlier by WithEmptyAction or
        // WithCustomAction are dropped, while actions added afterwards go onto this list.
        notification.Actions = new List<InAppNotificationAction> { InAppNotificationAction.CreateWebUrlApplicationAction(name, deepLink) };

        // Returns the argument rather than a copy, which is what lets the calls chain on one
        // object.
        return inAppNotificationData;
    }

    public static InAppNotificationData Dismissible(this InAppNotificationData inAppNotificationData)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Dismissible = true;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithExpiry(this InAppNotificationData inAppNotificationData, DateTime expiration)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Expiry = expiration;

        return inAppNotificationData;
    }

    public static InAppNotificationData OfType(this InAppNotificationData inAppNotificationData, InAppNotificationType type)
    {
        // Type lives on the outer data object, so unlike the other setters this one does not
        // create AppNotification.
        inAppNotificationData.Type = type;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithTitle(this InAppNotificationData inAppNotificationData, string title)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Title = title;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithBody(this InAppNotificationData inAppNotificationData, string body)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Body = body;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithIcon(this InAppNotificationData inAppNotificationData, string icon)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Icon = icon;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithImage(this InAppNotificationData inAppNotificationData, string imagePath)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.Icon = imagePath;

        return inAppNotificationData;
    }

    public static InAppNotificationData SvgImages(this InAppNotificationData inAppNotificationData)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);
        notification.IsImageSvg = true;

        return inAppNotificationData;
    }

    public static InAppNotificationData WithEmptyAction(this InAppNotificationData inAppNotificationData, string actionName)
    {
        var actions = CreateAppActionsIfEmpty(inAppNotificationData);
        actions.Add(InAppNotificationAction.CreateEmptyApplicationAction(actionName));

        return inAppNotificationData;
    }

    public static InAppNotificationData WithCustomAction(this InAppNotificationData inAppNotificationData, string actionName, string deeplink)
    {
        var actions = CreateAppActionsIfEmpty(inAppNotificationData);
        actions.Add(InAppNotificationAction.CreateApplicationAction(actionName, deeplink));

        return inAppNotificationData;
    }

    public static InAppNotificationData WithCustomCloseAction(this InAppNotificationData inAppNotificationData, string actionName, string deeplink)
    {
        // Close actions go to a list separate from Actions; the manager runs the first entry of
        // this list when the close button is clicked.
        var actions = CreateCloseNotificationAppActionsIfEmpty(inAppNotificationData);
        actions.Add(InAppNotificationAction.CreateApplicationAction(actionName, deeplink));

        return inAppNotificationData;
    }

    private static ICollection<InAppNotificationAction> CreateAppActionsIfEmpty(InAppNotificationData inAppNotificationData)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);

        // ??= assigns a new list only when Actions is null and returns the stored list in both
        // cases, so later additions land on the notification itself.
        return notification.Actions ??= new List<InAppNotificationAction>();
    }

    private static ICollection<InAppNotificationAction> CreateCloseNotificationAppActionsIfEmpty(
        InAppNotificationData inAppNotificationData)
    {
        var notification = CreateAppNotificationIfEmpty(inAppNotificationData);

        return notification.CloseActions ??= new List<InAppNotificationAction>();
    }

    private static AppNotification CreateAppNotificationIfEmpty(InAppNotificationData inAppNotificationData)
    {
        // Shared by every setter: the first call creates the AppNotification and later calls reuse
        // it, so values set earlier are kept.
        return inAppNotificationData.AppNotification ??= new AppNotification();
    }
}
