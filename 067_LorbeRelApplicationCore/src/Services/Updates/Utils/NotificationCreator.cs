/*
 * Builds the in-app notification records used for update prompts. Three public overloads fill in
 * defaults and pass everything to one private builder. The defaults are an empty extended button
 * text, an empty image and an expiry one day after the current UTC time. Every record gets a fresh
 * Id and MessageId, and each has exactly one in-app action button.
 */
using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.Core.Services.Updates.Utils
{
    internal static class NotificationCreator
    {
        public static InAppNotificationData CreateNotification(
            string title,
            string body,
            string buttonText,
            string buttonTextExtended,
            string icon,
            string image,
            Type action,
            string analyticsLabel)
        {
            // The expiry is computed at call time as the UTC time plus one day, so two calls made
            // later yield later expiries.
            return CreateNotification(title, body, buttonText, buttonTextExtended, icon, image, action, analyticsLabel, DateTime.UtcNow.AddDays(1));
        }

        public static InAppNotificationData CreateNotification(
            string title,
            string body,
            string buttonText,
            string icon,
            Type action,
            string analyticsLabel)
        {
            // Leaves out the extended button text and the image by passing empty strings, and uses
            // the one-day default expiry.
            return CreateNotification(title, body, buttonText, string.Empty, icon, string.Empty, action, analyticsLabel, DateTime.UtcNow.AddDays(1));
        }

        public static InAppNotificationData CreateNotification(
            string title,
            string body,
            string buttonText,
            string icon,
            Type action,
            string analyticsLabel,
            DateTime expiry)
        {
            // Same as the shorter overload, except that the caller supplies the expiry.
            return CreateNotification(title, body, buttonText, string.Empty, icon, string.Empty, action, analyticsLabel, expiry);
        }

        private static InAppNotificationData CreateNotification(
            string title,
            string body,
            string buttonText,
            string buttonTextExtended,
            string icon,
            string image,
            Type action,
            string analyticsLabel, 
            DateTime expiry)
        {
            // New GUIDs on every call, so identical arguments still produce distinct
            // notifications; each one is dismissible, uses an SVG image flag and has the
            // Recommended origin.
            return new InAppNotificationData
            {
                Id = Guid.NewGuid(),
                MessageId = Guid.NewGuid().ToString(),
                Origin = NotificationOrigin.Recommended,
                Created = DateTime.UtcNow,
                AppNotification = new AppNotification
                {
                    IsImageSvg = true,
                    Dismissible = true,
                    Title = title,
                    Body = body,
                    Icon = icon,
                    Image = image,
                    Expiry = expiry,
                    Actions = new[]
                    {
                        new InAppNotificationAction(buttonText, buttonTextExtended, string.Empty, action?.FullName, InAppNotificationActionType.InApp),
                    },
                    GALabel = analyticsLabel
                },
                Type = InAppNotificationType.AppNotification
            };
        }
    }
}
