/*
 * Turns app notifications into Windows toast notifications and keeps the action center in step
 * with them. ShowNotification runs on the injected dispatcher. There, CreateToast builds toast XML
 * from the title, content, image and actions, and the lazily created ToastNotifier shows it.
 * Success is reported to the interaction sink. Failure is logged, published as an analytics event
 * and raised through FailedToShowNotification. RemoveNotification and GetActiveNotificationIds
 * read and change the action center history by the tag and group that CreateToast assigns, using
 * the same application id as the notifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.ToastNotifications;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using LogProvider = LorbeRel.Core.Abstract.Log.Logging.LogProvider;
using Notification = LorbeRel.Core.Models.ToastNotifications.Notifications.Notification;

namespace LorbeRel.Application
{
    public class ActionCenterNotificationManager : IActionCenterNotificationManager, INotificationManager
    {
        /// <summary>
        /// Application id used both for the notifier and for every history lookup and removal, so
        /// toasts shown here are found again only under this same id.
        /// </summary>
        private readonly string _applicationId;
        /// <summary>
        /// Icon path used as the app logo when a notification carries no image; null or empty means
        /// no image element at all.
        /// </summary>
        private readonly string _defaultToastIcon;
        private readonly IDispatcher _dispatcher;
        private readonly NotificationInteractedEventsSink _notificationInteractedEventsSink;
        /// <summary>
        /// Created on first use by the ToastNotifier property and then reused by this instance.
        /// </summary>
        private ToastNotifier _notifier;
        /// <summary>
        /// Prefix put before every launch and button argument, joined to it with a colon.
        /// </summary>
        private readonly string _protocolAction;
        private readonly IEventFacade _eventFacade;

        public ActionCenterNotificationManager(
            string applicationId,
            string defaultToastIcon,
            IDispatcher dispatcher,
            NotificationInteractedEventsSink notificationInteractedEventsSink,
            string protocolAction,
            IEventFacade eventFacade)
        {
            _applicationId = applicationId;
            _defaultToastIcon = defaultToastIcon;
            _dispatcher = dispatcher;
            _notificationInteractedEventsSink = notificationInteractedEventsSink;
            _protocolAction = protocolAction;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// The priority is passed on to the dispatcher, with zero or negative values replaced by 4;
        /// for example -1 becomes 4 and 7 stays 7.
        /// </summary>
        public void ShowNotification(Notification notification, int priority)
        {
            _dispatcher.Invoke(() =>
            {
                try
                {
                    // CreateToast runs inside the try, so XML that fails to load or an unknown
                    // image type ends in the catch below just like a failing Show.
                    ToastNotifier.Show(CreateToast(notification));
                        // Reached only when Show did not throw, so the sink hears only about
                        // toasts that were handed to Windows.
                        _notificationInteractedEventsSink.NotifyAllNotificationShowed(notification);
                    }
                catch (Exception exception)
                {
                    _log.Error("ActionCenterNotificationManager: Failed to show notification", exception);

                    // The failure analytics event is published only when the notification carries
                    // analytics data; otherwise only the log entry and the event below remain.
                    if (notification.NotificationAnalyticsData != null)
                        _eventFacade.Publish(new NotificationCenterFailedNotification(notification.NotificationAnalyticsData.Label, notification.NotificationAnalyticsData.Action, notification.NotificationAnalyticsData.Origin));

                    FailedToShowNotification?.Invoke(this, notification);
                        }
            }, priority > 0 ? priority : 4);
            }

        /// <summary>
        /// The in-app event type does not change the toast; it is shown as ShowNotification shows it.
        /// </summary>
        void INotificationManager.ShowNotification(Notification notification, int dispatcherPriority, InAppNotificationEventType? notificationType) => ShowNotification(notification, dispatcherPriority);

        /// <summary>
        /// Completes once ShowNotification returns; failures never reach the task, since they are
        /// handled inside and reported through FailedToShowNotification.
        /// </summary>
        public Task ShowNotificationAsync(Notification notification, int priority)
        {
            ShowNotification(notification, priority);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the toast with this tag (message id) and group from the action center history.
        /// </summary>
        public void RemoveNotification(string messageId, string group)
        {
            try
            {
                // Errors are logged and swallowed, so callers never get an exception from this
                // method.
                ToastNotificationManager.History.Remove(messageId, group, _applicationId);
            }
            catch (Exception ex)
            {
                _log.Error("ActionCenterNotificationManager: Failed to remove notification", ex);
            }
        }

        public IEnumerable<string> GetActiveNotificationIds(string groupId)
            {
            try
            {
                // Filters by group and returns the tags, which CreateToast sets from the message
                // id, so the result is the message ids of this group still in the action center.
                return ToastNotificationManager.History.GetHistory(_applicationId)
                    .Where(item => item.Group == groupId)
                    .Select(item => item.Tag);
            }
            catch (Exception ex)
            {
                _log.Error("ActionCenterNotificationManager: Failed to get action center history", ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// Copies the ids into an array, so the async interface returns a finished snapshot instead
        /// of a lazy query.
        /// </summary>
        Task<string[]> IActionCenterNotificationManager.GetActiveNotificationIds(string groupId) => Task.FromResult(GetActiveNotificationIds(groupId).ToArray());

        public event EventHandler<Notification> FailedToShowNotification;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private ToastNotifier ToastNotifier => _notifier ?? (_notifier = ToastNotificationManager.CreateToastNotifier(_applicationId));

        private ToastNotification CreateToast(Notification notification)
        {
            var document = new XmlDocument();

            // Title, content and argument values are HTML-encoded so that quotes, ampersands and
            // angle brackets cannot break the XML; the image and action fragments are inserted
            // already formed, and a null fragment becomes empty text.
            var xmlString =
            $@"<toast{FormatDefaultAction(notification.DefaultActionArguments)} activationType='protocol' duration='long'>
                <visual>
                    <binding template='ToastGeneric'>
                        <text>{WebUtility.HtmlEncode(notification.Title)}</text>
                        <text>{WebUtility.HtmlEncode(notification.Content)}</text>
                        {FormatImage(notification.NotificationImage)}
                    </binding>
                </visual>
                {FormatActions(notification.Actions)}
            </toast>";
            document.LoadXml(xmlString);

            var toastNotification = new ToastNotification(document) {Tag=notification.MessageId}; // Tag for action center to identify this toast
            toastNotification.Group = notification.Group ?? "LorbeRel"; // if not sensibly grouped: action center displays toasts grouped under app name
            return toastNotification;
        }

        private string FormatDefaultAction(string defaultActionArgument)
                {
            if (string.IsNullOrEmpty(defaultActionArgument))
                        return string.Empty;
            // For example, with "LorbeRel.Notification" and "open" this yields
            // launch='LorbeRel.Notification:open'.
            return $" launch='{_protocolAction}:{WebUtility.HtmlEncode(defaultActionArgument)}'";
                }

        private string FormatActions(IEnumerable<NotificationAction> actions)
                    {
            // No actions gives an empty fragment, so the toast then has no actions element.
            if (!actions.Any()) return string.Empty;

            var sb = new StringBuilder();
            sb.Append(@"<actions>");

            foreach (var notificationAction in actions)
            {
                // Each button activates by protocol with the shared prefix; for example, with
                // prefix LorbeRel.Notification and arguments dismiss, the attribute reads
                // arguments = 'LorbeRel.Notification:dismiss'.
                sb.AppendLine($"<action content = '{WebUtility.HtmlEncode(notificationAction.Content)}' arguments = '{_protocolAction}:{WebUtility.HtmlEncode(notificationAction.Arguments)}' activationType='protocol' />");
            }

            sb.Append(@"</actions>");

            return sb.ToString();
        }

        private string FormatImage(NotificationImage notificationImage)
                {
            if (notificationImage == null)
            {
                if (!string.IsNullOrEmpty(_defaultToastIcon))
                {
                    return $"<image placement=\"appLogoOverride\" src=\"{_defaultToastIcon}\" />";
                }

                // A null return is interpolated as empty text in CreateToast, so the toast shows
                // no image.
                return null;
            }

            // The image type picks the placement: app logo override, a hero banner, or inline
            // within the body.
            switch (notificationImage.ImageType)
            {
                case NotificationImageTypes.AppLogoOverride:
                    return $"<image placement=\"appLogoOverride\" src=\"{WebUtility.HtmlEncode(notificationImage.Uri.OriginalString)}\" />";
                case NotificationImageTypes.Hero:
                    return $"<image placement=\"hero\" src=\"{WebUtility.HtmlEncode(notificationImage.Uri.OriginalString)}\" />";
                case NotificationImageTypes.Inline:
                    return $"<image src=\"{WebUtility.HtmlEncode(notificationImage.Uri.OriginalString)}\" />";
                default:
                    // An unlisted image type throws here, and ShowNotification then treats it as a
                    // failed notification.
                    throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }
