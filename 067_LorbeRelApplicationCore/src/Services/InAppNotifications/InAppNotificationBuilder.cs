/*
 * Builds in-app notification data through chained extension methods. New creates the instance with
 * fresh identifiers, the given origin and the UTC creation time. Each With method changes that
 * same object and returns it, so calls can be chained in any order. The nested AppNotification and
 * its Actions list are created the first time a method needs them, so a notification that only
 * gets a type keeps a null AppNotification.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using CustomInAppNotificationContent = LorbeRel.Core.Models.InAppNotifications.CustomInAppNotificationContent;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public static class InAppNotificationBuilder
    {
        /// <summary>
        /// Id and MessageId come from two separate Guid.NewGuid calls, so they are unrelated
        /// values; MessageId is the string form of the second one.
        /// </summary>
        public static InAppNotificationData New(NotificationOrigin origin = NotificationOrigin.Local)
        {
            return new InAppNotificationData
            {
                Id = Guid.NewGuid(),
                MessageId = Guid.NewGuid().ToString(),
                Origin = origin,
                Created = DateTime.UtcNow
            };
        }

        public static InAppNotificationData OfType(this InAppNotificationData inAppNotificationData, InAppNotificationType type)
        {
            inAppNotificationData.Type = type;
            return inAppNotificationData;
        }

        /// <summary>
        /// Calling a With method again overwrites the earlier value rather than merging:
        /// WithTitle("a").WithTitle("b") leaves the title "b".
        /// </summary>
        public static InAppNotificationData WithTitle(this InAppNotificationData inAppNotificationData, string title)
        {
            CreateAppNotificationIfEmpty(inAppNotificationData);
            inAppNotificationData.AppNotification.Title = title;

            return inAppNotificationData;
        }

        public static InAppNotificationData WithBody(this InAppNotificationData inAppNotificationData, string body)
        {
            CreateAppNotificationIfEmpty(inAppNotificationData);
            inAppNotificationData.AppNotification.Body = body;

            return inAppNotificationData;
        }

        public static InAppNotificationData WithIcon(this InAppNotificationData inAppNotificationData, string icon, bool isSvg)
        {
            CreateAppNotificationIfEmpty(inAppNotificationData);
            inAppNotificationData.AppNotification.Icon = icon;
            inAppNotificationData.AppNotification.IsImageSvg = isSvg;

            return inAppNotificationData;
        }

        /// <summary>
        /// Appends, so calling it twice with the same name yields two actions. The notification
        /// must exist before its Actions list is checked, which is why the two helpers run in this
        /// order.
        /// </summary>
        public static InAppNotificationData WithEmptyAction(this InAppNotificationData inAppNotificationData, string actionName)
        {
            CreateAppNotificationIfEmpty(inAppNotificationData);
            CreateAppActionsIfEmpty(inAppNotificationData);
            inAppNotificationData.AppNotification.Actions.Add(InAppNotificationAction.CreateEmptyApplicationAction(actionName));

            return inAppNotificationData;
        }
        
        public static InAppNotificationData WithCustomContent(this InAppNotificationData inAppNotificationData, CustomInAppNotificationContent content)
        {
            CreateAppNotificationIfEmpty(inAppNotificationData);
            inAppNotificationData.AppNotification.CustomContent = content;

            return inAppNotificationData;
        }

        /// <summary>
        /// Assumes AppNotification is already set, since it reads AppNotification.Actions directly;
        /// callers run CreateAppNotificationIfEmpty first.
        /// </summary>
        private static void CreateAppActionsIfEmpty(InAppNotificationData inAppNotificationData)
        {
            if (inAppNotificationData.AppNotification.Actions is null)
            {
                inAppNotificationData.AppNotification.Actions = new List<InAppNotificationAction>();
            }
        }
        
        private static void CreateAppNotificationIfEmpty(InAppNotificationData inAppNotificationData)
        {
            if (inAppNotificationData.AppNotification is null)
            {
                inAppNotificationData.AppNotification = new();
            }
        }
    }
}
