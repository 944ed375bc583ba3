/*
 * Lets a toast notification name a message type in its arguments, then creates and publishes an
 * instance of it. The UI-thread key is checked before the background key, so only one is handled
 * per interaction. The type must implement IToastNotificationPublishMessage, and for background
 * publishing IEvent as well. It is checked once as a type before construction and again as an
 * instance after. Failures to resolve or construct the type are logged and not rethrown.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners
{
    public class ListenNotificationPublishMessage : ListenNotificationInteractedBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IDispatcher _dispatcher;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ListenNotificationPublishMessage(IEventFacade eventFacade, IDispatcher dispatcher)
        {
            _eventFacade = eventFacade;
            _dispatcher = dispatcher;
        }

        public override async Task OnInteractionAsync(NotificationActionArgs args)
        {
            if (args.Arguments.ContainsKey(Consts.ActionPublishUiThreadMessage))
            {
                try
                {
                    // With throwOnError true, Type.GetType throws for an unknown name instead of
                    // returning null, so an unresolvable name ends up in the catch below.
                    var messageType = Type.GetType(args?.Arguments[Consts.ActionPublishUiThreadMessage], true);
                    if (!IsToastNotificationMessageType(messageType, false))
                    {
                        return;
                    }

                    // Activator.CreateInstance needs a public parameterless constructor; a type
                    // without one throws and is logged by the catch.
                    var typeInstance = Activator.CreateInstance(messageType);
                    if (IsToastNotificationMessage(typeInstance))
                    {
                        // The publish runs through the dispatcher at ApplicationIdle priority, and
                        // this method does not await the task PublishOnUIThreadAsync returns.
                        _dispatcher.Invoke(() =>
                            _eventFacade.PublishOnUIThreadAsync(typeInstance), DispatcherPriority.ApplicationIdle);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("ListenNotificationPublishMessage: Failed to create type from " + args?.Arguments[Consts.ActionPublishUiThreadMessage], ex);
                }
            }
            else if (args.Arguments.ContainsKey(Consts.ActionPublishBackendThreadMessage))
            {
                try
                {
                    var messageType = Type.GetType(args?.Arguments[Consts.ActionPublishBackendThreadMessage], true);
                    if (!IsToastNotificationMessageType(messageType, true))
                    {
                        return;
                    }

                    var typeInstance = Activator.CreateInstance(messageType);

                    if (IsToastNotificationBackgroundMessage(typeInstance))
                    {
                        // The cast cannot fail, because the instance was just confirmed to
                        // implement IEvent; this publish is awaited, so its errors reach the
                        // catch.
                        await _eventFacade.Publish((IEvent)typeInstance);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("ListenNotificationPublishMessage: Failed to create type from " + args?.Arguments[Consts.ActionPublishBackendThreadMessage], ex);
                }
            }
        }

        private bool IsToastNotificationMessage(object messageInstance)
        {
            if (messageInstance is IToastNotificationPublishMessage)
            {
                return true;
            }

            LogInvalidType(messageInstance);

            return false;
        }

        private bool IsToastNotificationBackgroundMessage(object messageInstance)
        {
            if (messageInstance is IToastNotificationPublishMessage && messageInstance is IEvent)
            {
                return true;
            }

            LogInvalidType(messageInstance);

            return false;
        }

        /// <summary>
        /// Example: a type implementing only IToastNotificationPublishMessage passes with
        /// requiresEvent false but fails with true, because the second clause then also needs
        /// IEvent.
        /// </summary>
        private bool IsToastNotificationMessageType(Type messageType, bool requiresEvent)
        {
            if (typeof(IToastNotificationPublishMessage).IsAssignableFrom(messageType)
                && (!requiresEvent || typeof(IEvent).IsAssignableFrom(messageType)))
            {
                return true;
            }

            _log.Error("Message type " + messageType.Name + " is not valid for toastNotifications");

            return false;
        }

        /// <summary>
        /// Used by both instance checks, so rejected instances are logged with the same message as
        /// rejected types.
        /// </summary>
        private void LogInvalidType(object messageInstance)
        {
            _log.Error("Message type " + messageInstance.GetType().Name + " is not valid for toastNotifications");
        }
    }
}
