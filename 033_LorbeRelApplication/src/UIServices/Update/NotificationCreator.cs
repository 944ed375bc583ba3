/*
 * Builds the toast-only, non-dismissible in-app notification used for update messages. It has SVG
 * imagery and a single application action built from the given event type.
 */
using System;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.UIServices.Update;

internal static class NotificationCreator
{
    public static InAppNotificationData CreateNotification(string title,
        string body,
        string buttonText,
        string buttonTextExtended,
        string icon,
        string image,
        Type action,
        string analyticsLabel)
    {
        // Expiry is fixed at one day after the current UTC time. For example, a notification
        // created at 09:00 UTC expires at 09:00 UTC the next day.
        return CreateNotification(title,
            body,
            buttonText,
            buttonTextExtended,
            icon,
            image,
            action,
            analyticsLabel,
            DateTime.UtcNow.AddDays(1));
    }

    private static InAppNotificationData CreateNotification(string title,
        string body,
        string buttonText,
        string buttonTextExtended,
        string icon,
        string image,
        Type action,
        string analyticsLabel,
        DateTime expiry)
    {
        // Id and MessageId each get a fresh Guid, so two calls with identical text still yield
        // distinct notifications.
        return new InAppNotificationData
        {
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            Origin = NotificationOrigin.UpdateCheck,
            Created = DateTime.UtcNow,

            AppNotification = new AppNotification
            {
                IsImageSvg = true,
                Dismissible = false,
                Title = title,
                Body = body,
                Icon = icon,
                Image = image,
                Expiry = expiry,
                Actions =
                [
                    InAppNotificationAction.CreateApplicationActionFromEvent(buttonText, action, buttonTextExtended, "")
                ],
                Label = analyticsLabel
            },
            Type = InAppNotificationType.ToastOnly
        };
    }
}
