/*
 * Reacts to in-app notification events. State-change events write notifications back through the
 * notification service, while click and dismiss events expire the notification, run its action and
 * store the result. A click is routed by its source: header action buttons run the action the
 * button requested, while preview, list and push clicks mark the notification clicked and
 * acknowledge it once to the notification center client. Those clicks then either show a details
 * view or run the first action. Actions are either web URLs or app actions. A web URL gets
 * tracking parameters, may be wrapped with a trust pass, and is opened in the browser. An app
 * action is published as a deep-link message or as a message type created by name through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public class InAppNotificationManager
        : IEventHandler<InAppInteractiveNotificationClicked>
        , IEventHandler<InAppNotificationsStateChanged>
        , IEventHandler<InAppSingleNotificationStateChanged>
        , IEventHandler<InAppInteractiveNotificationDismissed>
    {
        /// <summary>
        /// Assembly name appended to the type name in PublishAppActionMessage, so the named message
        /// type is looked up in this assembly.
        /// </summary>
        private const string PublishedActionMessageAssembly = "LorbeRel.Core";
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IEventFacade _eventFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IBrowser _browser;
        private readonly IInAppNotificationPageResolver _appNotificationPageResolver;
        private readonly INotificationCenterClient _notificationCenterClient;
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;

        public InAppNotificationManager(IEventFacade eventFacade,
            IInAppNotificationService inAppNotificationService,
            IBrowser browser,
            IInAppNotificationPageResolver appNotificationPageResolver,
            INotificationCenterClient notificationCenterClient,
            ITrustPassUrlProvider trustPassUrlProvider)
        {
            _eventFacade = eventFacade;
            _eventFacade = eventFacade;
            _inAppNotificationService = inAppNotificationService;
            _browser = browser;
            _appNotificationPageResolver = appNotificationPageResolver;
            _notificationCenterClient = notificationCenterClient;
            _trustPassUrlProvider = trustPassUrlProvider;
        }

        /// <summary>
        /// The notification is stored before InAppNotificationUpdated is published, so the stored
        /// state is already current when the update is announced.
        /// </summary>
        public Task Handle(InAppSingleNotificationStateChanged message, CancellationToken token)
        {
            _log.Info("Updating single notification");
            _inAppNotificationService.UpdateNotification(message.Notification);

            return _eventFacade.Publish(new InAppNotificationUpdated(message.Notification), token).SafeDiscard();
        }

        /// <summary>
        /// Batch variant that stores each notification in turn. Unlike the single-notification
        /// handler, it publishes no InAppNotificationUpdated event, and it completes synchronously.
        /// </summary>
        public Task Handle(InAppNotificationsStateChanged message, CancellationToken token)
        {
            _log.Info("Updating notifications");
            foreach (var notification in message.Notifications)
            {
                _inAppNotificationService.UpdateNotification(notification);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Dispatches the click by its source. It then stores the notification, whose State and
        /// Tracked fields the action step may have changed, and publishes InAppNotificationUpdated
        /// without awaiting it.
        /// </summary>
        public async Task Handle(InAppInteractiveNotificationClicked message, CancellationToken token)
        {
            var notification = message.Notification;
            _log.Info($"Notification interaction received. Type = {notification?.Type}");

            switch (message.NotificationSource)
            {
                case InAppInteractiveNotificationClickedSource.HeaderActionButton:
                    await ExecuteNotificationDetailsAction(message.NotificationActionRequested, notification);
                    break;
                case InAppInteractiveNotificationClickedSource.PreviewCall:
                    // Only the preview path checks for a null notification; a null one skips the
                    // action here but still reaches the update step below.
                    if (notification is not null)
                    {
                        await _eventFacade.PublishOnUIThreadAsync(
                            new InAppNotificationPreviewClearMessage(notification.MessageId)); // to close preview window
                        await ExecuteNotificationAction(notification, message.NotificationSource);
                    }
                    break;
                case InAppInteractiveNotificationClickedSource.NotificationList:
                case InAppInteractiveNotificationClickedSource.Push:
                    await ExecuteNotificationAction(notification, message.NotificationSource);
                    break;
                // Any source not listed throws ArgumentOutOfRangeException before the notification
                // is stored or announced.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _inAppNotificationService.UpdateNotification(notification);
            _eventFacade.Publish(new InAppNotificationUpdated(notification), token).SafeIgnore();
        }

        /// <summary>
        /// Dismissal sets the expiry to the current UTC time. The service's IsNotExpired check
        /// (expiry &gt;= now) then fails on later reads, so the notification drops out of listings.
        /// After that the UI is told it expired.
        /// </summary>
        public async Task Handle(InAppInteractiveNotificationDismissed message, CancellationToken token)
        {
            var notification = message.Notification;
            notification.AppNotification.Expiry = DateTime.UtcNow;
            _inAppNotificationService.UpdateNotification(notification);

            await _eventFacade.PublishOnUIThreadAsync(new InAppNotificationExpiredMessage(notification.Id));
        }

        /// <summary>
        /// Runs the action requested by a header button. State becomes Expired first. Url actions
        /// open in the browser, with a trust pass when the notification is Trusted, and App actions
        /// go through ExecuteAction. A null action or any other type throws
        /// ArgumentOutOfRangeException after State has already been set.
        /// </summary>
        private async Task ExecuteNotificationDetailsAction(InAppNotificationAction requestedAction, InAppNotificationData notification)
        {
            notification.State = InAppNotificationState.Expired; // Expire always

            switch (requestedAction?.ActionType)
            {
                case InAppNotificationActionType.Url:
                    await OpenWebUrl(requestedAction, notification.Trusted);
                    break;
                case InAppNotificationActionType.App:
                    await ExecuteAction(requestedAction);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A null action does nothing. Parameters starting with the deep-link prefix become a
        /// DeepLinkWasCalledMessage published on a background thread; anything else is treated as a
        /// full type name to instantiate and publish.
        /// </summary>
        private async Task ExecuteAction(InAppNotificationAction action)
        {
            if (action == null)
            {
                return;
            }

            if (action.Parameters.StartsWith(Consts.DeepLinkProtocol))
            {
                await _eventFacade.PublishOnBackgroundThreadAsync(new DeepLinkWasCalledMessage(new Uri(action.Parameters)));
            }
            else
            {
                PublishAppActionMessage(action.Parameters, PublishedActionMessageAssembly);
            }
        }

        /// <summary>
        /// Builds the final browser URL: the page resolver adds its tracking parameters plus any
        /// extra ones. For trusted notifications, the trust-pass provider then returns the URL that
        /// is actually opened.
        /// </summary>
        private async Task OpenWebUrl(
            InAppNotificationAction action,
            bool trusted,
            Dictionary<string, string> additionalUtmParams = null)
        {
            // new Uri throws for a null or relative Parameters value, so only absolute URLs reach
            // the resolver.
            var url = _appNotificationPageResolver.GetUpdatedUrl(new Uri(action.Parameters), additionalUtmParams);

            var requestedUrl = trusted
                ? await _trustPassUrlProvider.GetUrlWithTrustPass(url.ToString())
                : url;

            await _browser.Open(requestedUrl.ToString());
        }

        /// <summary>
        /// Handles preview, list and push clicks. Type holds the mapped category; when it is
        /// neither Commercial nor Operational, the raw event type in InAppNotificationType decides
        /// instead, with the same two outcomes.
        /// </summary>
        private async Task ExecuteNotificationAction(InAppNotificationData notification, InAppInteractiveNotificationClickedSource sourceType)
        {
            // expire preview notification
            notification.State = InAppNotificationState.PreviewExpired;
            // The click acknowledgement is sent only when Tracked is not already Ack_click. Once
            // the caller stores the notification, repeated clicks skip the call.
            if (notification.Tracked != AckTrackTypes.Ack_click)
            {
                notification.Tracked = AckTrackTypes.Ack_click;
                _notificationCenterClient.SendUserAck(notification.MessageId, notification.Tracked);
            }

            switch (notification.Type)
            {
                case InAppNotificationType.Operational:
                    // Only the first action runs; for an empty action array FirstOrDefault gives
                    // null and ExecuteAction returns without doing anything.
                    await ExecuteAction(notification.AppNotification.Actions.FirstOrDefault());
                    break;

                case InAppNotificationType.Commercial:
                    await _eventFacade.PublishOnUIThreadAsync(new ShowInAppNotificationDetailsMessage(notification));
                    // Commercial notifications open the details view.
                    // InAppNotificationDetailsOpened is published only for list and push clicks,
                    // so preview clicks show details without that event.
                    if (sourceType is InAppInteractiveNotificationClickedSource.NotificationList or InAppInteractiveNotificationClickedSource.Push)
                    {
                        _eventFacade.Publish(new InAppNotificationDetailsOpened(notification, sourceType)).SafeIgnore();
                    }
                    break;

                default:
                {
                    // Raw event types other than Commercial and Operational get no action beyond
                    // the state and acknowledgement changes above.
                    switch (notification.InAppNotificationType)
                    {
                        case InAppNotificationEventType.Commercial:
                            await _eventFacade.PublishOnUIThreadAsync(new ShowInAppNotificationDetailsMessage(notification));

                            if (sourceType is InAppInteractiveNotificationClickedSource.NotificationList or InAppInteractiveNotificationClickedSource.Push)
                            {
                                _eventFacade.Publish(new InAppNotificationDetailsOpened(notification, sourceType)).SafeIgnore();
                            }
                            break;

                        case InAppNotificationEventType.Operational:
                            await ExecuteAction(notification.AppNotification.Actions.FirstOrDefault());
                            break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Empty names return silently. Otherwise the type is resolved in the given assembly,
        /// created through its parameterless constructor and published on the UI thread. An unknown
        /// name (Type.GetType gives null, so CreateInstance throws) or a missing constructor is
        /// caught and logged.
        /// </summary>
        private void PublishAppActionMessage(string fullPathClassName, string assembly)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPathClassName))
                {
                    return;
                }

                var actionMessageType = Type.GetType(fullPathClassName + ", " + assembly);
                var activatedObject = Activator.CreateInstance(actionMessageType);
                _eventFacade.PublishOnUIThreadAsync(activatedObject).SafeIgnore();
            }
            catch (Exception e)
            {
                _log.Error("Failed to publish message", e);
            }
        }
    }
}
