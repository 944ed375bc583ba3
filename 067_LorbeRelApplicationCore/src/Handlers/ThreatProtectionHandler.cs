/*
 * Turns file-activity detections into UI updates and toast notifications. Created or modified
 * files trigger a UI message marking scanning in progress, and clean results refresh the file
 * history. Infected files raise a toast whose action carries a message for opening the files tab
 * of the threat protection settings. Any other detection state is ignored.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.Tools;
using LorbeRel.Resources;
using Notification = LorbeRel.Core.Models.ToastNotifications.Notifications.Notification;
using FileActivityDetected = LorbeRel.Core.Models.Notifications.ThreatProtection.FileActivityDetected;

namespace LorbeRel.Application.Core.Handlers
{
    public class ThreatProtectionHandler : IEventHandler<FileActivityDetected>
    {
        private readonly IActionCenterNotificationManager _notificationManager;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _analytics;

        public ThreatProtectionHandler(IActionCenterNotificationManager notificationManager, 
            IEventFacade eventFacade, 
            IThreatProtectionAnalytics analytics)
        {
            _notificationManager = notificationManager;
            _eventFacade = eventFacade;
            _analytics = analytics;
        }

        public async Task Handle(FileActivityDetected message, CancellationToken token)
        {
            // States not listed fall through the switch with no effect.
            switch (message.DetectionState)
            {
                // Created and modified files share one UI message, and that message carries no
                // file name.
                case FileActivityType.Created:
                case FileActivityType.Modified:
                    await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionUpdateFileNowScanningMessage());
                    break;
                case FileActivityType.Infected:
                    // An infected file's malware is removed, so the toast reports removal;
                    // FileName is assumed to be set for this state.
                    ShowNotification(message.FileName!);
                    break;
                // Clean files only refresh the history view; no toast is shown.
                case FileActivityType.Clean:
                    await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionUpdateFileHistoryMessage());
                    break;
            }
        }

        private void ShowNotification(string filePath)
        {
            var actions = new List<NotificationAction>
            {
                new(
                    TranslationKeys.NotificationsCheckIt.GetValue(),
                    ObjectCompressor.CompressObject(new NotificationActionArgs("ThreatProtection",
                        new Dictionary<string, string>()
                        {
                            {Consts.ActionPublishUiThreadMessage, typeof(DisplayThreatProtectionSettingsFilesTabMessage).AssemblyQualifiedName!}
                        }))
                    )
            };

            // The content is the translated removal text, a space and then the path. A new GUID
            // per call gives every detection a distinct MessageId, even when the same file is
            // reported again.
            _notificationManager.ShowNotification(new Notification
            {
                Actions = actions,
                Title = TranslationKeys.NotificationsThreatProtectionMalwareRemovedTitle.GetValue(),
                Content = TranslationKeys.NotificationsThreatProtectionRemoved.GetValue() + " " + filePath,
                MessageId = System.Guid.NewGuid().ToString(),
                KeepOnScreen = true
            }, 3);

            // The analytics event is recorded after the toast is requested, under the fixed label
            // "malware_detection".
            _analytics.NotificationShowed("malware_detection");
        }
    }
}
