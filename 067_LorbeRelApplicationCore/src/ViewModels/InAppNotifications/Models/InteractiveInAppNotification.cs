/*
 * Notification model that adds an action label and user interactions to the base in-app
 * notification. It keeps its construction time so a click can report how long the notification was
 * shown. State changes, clicks and dismissals are each published through the event facade with the
 * underlying notification data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Liberation.Diagnostics.Core;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications.Models
{
    public class InteractiveInAppNotification : InAppNotification
    {
        private readonly IEventFacade _eventFacade;
        private readonly DateTime _shownTime;

        public InteractiveInAppNotification(IEventFacade eventFacade, InAppNotificationData notificationData) : base(notificationData)
        {
            _eventFacade = eventFacade;
            // Takes the name of the first action, falling back to an empty string when the app
            // notification, its actions or the first action is missing.
            ActionText = notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name ?? string.Empty;
            _shownTime = DateTime.UtcNow;
        }

        public InteractiveInAppNotification(IEventFacade eventFacade, InAppNotificationData notificationData, string notificationTitle, string notificationBody, string actionText = "") : base(notificationData, notificationTitle, notificationBody, notificationData.AppNotification.Icon)
        {
            _eventFacade = eventFacade;
            _eventFacade = eventFacade;
            // A non-blank actionText wins, while an empty or whitespace value falls back to the
            // first action's name, as in the other constructor.
            ActionText = !string.IsNullOrWhiteSpace(actionText) ? actionText : notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name ?? string.Empty;
            _shownTime = DateTime.UtcNow;
        }

        public string ActionText { get; }

        /// <summary>
        /// Publishes the click event and requests the popup close at the same time, then waits for
        /// both. The duration is the time since construction, so a notification built 5 seconds
        /// before the click reports 5 seconds.
        /// </summary>
        public virtual async Task ExecuteNotificationAction(InAppInteractiveNotificationClickedSource type)
        {
            await Task.WhenAll(
                _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(NotificationData, type, DateTime.UtcNow - _shownTime)),
                _eventFacade.PublishOnUIThreadAsync(new InAppNotificationPopupCloseRequestMessage()));
        }

        public async Task ChangeNotificationState(InAppNotificationState newState)
        {
            // The state is changed on the shared data object and on the bound State before
            // publishing, so handlers read the new state and the view shows it.
            NotificationData.State = newState;
            State = newState;
            await _eventFacade.Publish(new InAppSingleNotificationStateChanged(NotificationData));
        }

        /// <summary>
        /// Only publishes the dismissal and does not change the notification's state here.
        /// </summary>
        public virtual Task DismissNotification()
        {
            return _eventFacade.Publish(new InAppInteractiveNotificationDismissed(NotificationData));
        }
    }
}
