/*
 * Turns notification interactions, closes and shows into analytics events: proceeded, closed and
 * shown. Each callback reads the notification's analytics data and publishes only when
 * NeedSendAnalytics accepts it. A missing origin defaults to PopupAction. The published tasks are
 * wrapped with SafeDiscard or SafeIgnore rather than awaited in this class.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using System.Threading.Tasks;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners
{
    public class ListenNotificationSendAnalytics : ListenNotificationInteractedBase
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IEventFacade _eventFacade;

        public ListenNotificationSendAnalytics(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// This method is not async: it returns the SafeDiscard-wrapped publish task, or a
        /// completed task when nothing is sent, so the sink still has a task to await.
        /// </summary>
        public override Task OnInteractionAsync(NotificationActionArgs args)
        {
            var notificationAnalyticsData = args?.NotificationAnalyticsData;

            if (NeedSendAnalytics(notificationAnalyticsData))
            {
                return _eventFacade.Publish(new NotificationCenterNotificationProceeded(notificationAnalyticsData?.Category,
                    notificationAnalyticsData?.Label,
                    notificationAnalyticsData?.Action,
                    notificationAnalyticsData?.Origin ?? NotificationOrigin.PopupAction)).SafeDiscard();
            }

            return Task.CompletedTask;
        }

        public override void OnNotificationClosed(Notification notification)
        {
            var notificationAnalyticsData = notification?.NotificationAnalyticsData;

            if (NeedSendAnalytics(notificationAnalyticsData))
            {
                // The closed and shown callbacks are synchronous, so their publishes are not
                // awaited. The shown event takes origin before action, while the proceeded event
                // takes action before origin.
                _eventFacade.Publish(new NotificationCenterNotificationClosed(notificationAnalyticsData?.Category,
                    notificationAnalyticsData?.Label,
                    notificationAnalyticsData?.Origin ?? NotificationOrigin.PopupAction)).SafeIgnore();
            }
        }

        public override void OnNotificationShowed(Notification notification)
        {
            var notificationAnalyticsData = notification?.NotificationAnalyticsData;

            if (NeedSendAnalytics(notificationAnalyticsData))
            {
                _eventFacade.Publish(new NotificationCenterNotificationShown(notificationAnalyticsData?.Category,
                    notificationAnalyticsData?.Label,
                    notificationAnalyticsData?.Origin ?? NotificationOrigin.PopupAction,
                    notificationAnalyticsData?.Action)).SafeIgnore();
            }
        }

        /// <summary>
        /// Requires a category plus at least one of label or action. Example: category "x", empty
        /// label and action "y" is sent; an empty category, or a category with both label and
        /// action empty, is not.
        /// </summary>
        private static bool NeedSendAnalytics(NotificationAnalyticsData analyticsData)
        {
            return analyticsData != null
                   && !string.IsNullOrEmpty(analyticsData.Category)
                   && (!string.IsNullOrEmpty(analyticsData.Label) || !string.IsNullOrEmpty(analyticsData.Action));
        }
    }
}
