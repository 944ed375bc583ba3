/*
 * Turns notification-center payloads into stored in-app notifications. CanProcess accepts payloads
 * whose type is in the supported event list. Process then validates the event and message id and
 * maps the event type to a Commercial or Operational category. It copies the attributes and
 * content into an AppNotification with a single call-to-action and passes the result to the in-app
 * notification service, which stores and announces it. Image names are resolved to files in the
 * CDN image directory and rejected if the resulting path leaves that directory.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Logging;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using System.Linq;
using System.IO;
using LorbeRel.Core.Models.NotificationCenter;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public class InAppNotificationProcessor : INotificationProcessor
    {
        private readonly IUrlValidator _urlValidator;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly ILog _log;

        /// <summary>
        /// Event types CanProcess accepts; Assets is absent here and is also rejected in
        /// ValidateNotification.
        /// </summary>
        private readonly InAppNotificationEventType[] _notificationEventTypes =
        {
            InAppNotificationEventType.Link,
            InAppNotificationEventType.Image,
            InAppNotificationEventType.Banner,
            InAppNotificationEventType.ThreatProtectionBlocked,
            InAppNotificationEventType.Support,
            InAppNotificationEventType.Meshnet,
            InAppNotificationEventType.Operational,
        };

        /// <summary>
        /// Any failed check returns with nothing stored. The null-conditional chains let a missing
        /// payload, message or data reach validation as null instead of throwing.
        /// </summary>
        public async Task Process(NotificationCenterPayload notificationCenterPayload)
        {
            var ncEvent = notificationCenterPayload?.Message?.Data?.Event;
            var messageId = notificationCenterPayload?.Message?.Data?.Metadata?.MessageId;

            if (!await ValidateNotification(ncEvent, messageId))
            {
                return;
            }

            var notification = new InAppNotificationData();

            var notificationTypeAssigned = AssignNotificationType(ncEvent, notification);
            if (!notificationTypeAssigned)
            {
                return;
            }

            // Created is stamped in UTC here; the service orders stored notifications newest first
            // by this value.
            notification.Created = System.DateTime.UtcNow;
            notification.MessageId = messageId;
            notification.UserLocale = ncEvent?.Attributes?.UserLocale;
            notification.Origin = NotificationOrigin.NcNotification;
            // The raw event type is kept alongside the mapped Type. The manager falls back to it
            // when Type is neither category, and the service checks it for Meshnet.
            notification.InAppNotificationType = ncEvent?.Type;

            FillAppNotificationData(ncEvent, notification);

            _inAppNotificationService.AddNotification(notification);
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            return _notificationEventTypes.Any(x => payload.IsOfType(x));
        }

        /// <summary>
        /// Rejects an event without attributes, a blank message id, an Assets event, and a blank
        /// CTA URL. A CTA URL that lacks the deep-link prefix is also rejected when the URL
        /// validator returns false.
        /// </summary>
        private async Task<bool> ValidateNotification(Event ncEvent, string messageId)
        {
            if (ncEvent?.Attributes == null)
            {
                _log.Error($"Bad notification content received. Notification content is null.");
                return false;
            }

            if (messageId.IsNullOrWhiteSpace())
            {
                _log.Error($"Bad notification content received. Notification message id is null.");
                return false;
            }

            if (ncEvent.Type is InAppNotificationEventType.Assets)
            {
                return false;
            }

            var isCtaInvalid = ncEvent.Attributes.CtaExtendedUrl.IsNullOrWhiteSpace();
            if (!isCtaInvalid)
            {
                // Because of the short-circuit &&, a deep-link CTA is accepted without calling
                // ValidateUrl, while an https CTA is invalid only if ValidateUrl returns false.
                isCtaInvalid = ncEvent.Attributes.CtaExtendedUrl.StartsWith(Consts.DeepLinkProtocol) == false && await _urlValidator.ValidateUrl(ncEvent.Attributes.CtaExtendedUrl) == false;
            }

            if (isCtaInvalid)
            {
                _log.Error("Bad notification content received. CTA url is invalid.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same prefix rule as validation: deep-link URLs become App actions that the
        /// manager runs in-app, and everything else becomes a Url action opened in the browser.
        /// </summary>
        private InAppNotificationActionType GetActionType(string actionUri)
        {
            if (actionUri.StartsWith(Consts.DeepLinkProtocol))
            {
                return InAppNotificationActionType.App;
            }

            return InAppNotificationActionType.Url;
        }

        /// <summary>
        /// Link, Image and Banner map to Commercial, which opens the details view on click.
        /// ThreatProtectionBlocked, Meshnet, Support and Operational map to Operational, which runs
        /// its action directly. Any other type is logged and the notification is dropped.
        /// </summary>
        private bool AssignNotificationType(Event ncEvent, InAppNotificationData notification)
        {
            switch (ncEvent?.Type)
            {
                case InAppNotificationEventType.Link:
                case InAppNotificationEventType.Image:
                case InAppNotificationEventType.Banner:
                    notification.Type = InAppNotificationType.Commercial;
                    break;

                case InAppNotificationEventType.ThreatProtectionBlocked:
                case InAppNotificationEventType.Meshnet:
                case InAppNotificationEventType.Support:
                case InAppNotificationEventType.Operational:
                    notification.Type = InAppNotificationType.Operational;
                    break;

                default:
                    _log.Error($"Bad notification type received. " +
                        $"Notification type: {ncEvent.Type}");
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Exactly one action is created, holding the CTA texts and URL. Content items set Image,
        /// MainBodyText or Headline in order, so a repeated content type keeps its last value. An
        /// item whose class does not match its Type yields null through the as-cast.
        /// </summary>
        private void FillAppNotificationData(Event ncEvent, InAppNotificationData notification)
        {
            var attributes = ncEvent.Attributes;

            var appNotification = new AppNotification
            {
                Icon = ResolveNcImage(attributes.Icon),
                Title = attributes.Title,
                Body = attributes.Body,
                Expiry = attributes.Expiry,
                GALabel = attributes.AnalyticsLabel,
                MainBodyTextFontSize = attributes.BodyFontSize,
                Dismissible = attributes.Dismissible,
                Actions = new InAppNotificationAction[]
                {
                    new()
                    {
                        ButtonSmallText = attributes.CtaName,
                        ButtonLargeText = attributes.CtaExtendedName,
                        DisclaimerText = attributes.DisclaimerNote,
                        Parameters = attributes.CtaExtendedUrl,
                        ActionType = GetActionType(attributes.CtaExtendedUrl),
                    },
                }
            };

            foreach (var content in attributes.Content)
            {
                switch (content.Type)
                {
                    case ContentType.Image:
                        appNotification.Image = ResolveNcImage((content as Image)?.Name);
                        break;

                    case ContentType.Body:
                        appNotification.MainBodyText = (content as BodyText)?.Title;
                        break;

                    case ContentType.Headline:
                        appNotification.Headline = (content as Headline)?.Title;
                        break;
                }
            }

            notification.AppNotification = appNotification;
        }

        /// <summary>
        /// Blank names give null. A name without an extension gets the PNG extension appended. A
        /// combined path that escapes the image directory is logged and gives null; Path.Combine
        /// returns a rooted name unchanged, and ".." segments climb out.
        /// </summary>
        private string ResolveNcImage(string fileName)
        {
            if (fileName.IsNullOrWhiteSpace())
            {
                return null;
            }

            // in case file is without extension
            var fi = new FileInfo(fileName);

            if (fi.Extension.IsNullOrWhiteSpace())
            {
                fileName += Consts.PngFileExtension;
            }

            var imagePath = Path.Combine(ConstResources.CdnImageDirectoryPath, fileName);
            if (!IsInsideDirectory(ConstResources.CdnImageDirectoryPath, imagePath))
            {
                _log.Error("Bad notification content received. Image file name points outside of the image directory.");
                return null;
            }

            return imagePath;
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath. The base gets a trailing separator so that a
        /// sibling sharing its prefix, e.g. base C:\img and path C:\img2\a.png, is not treated as
        /// inside. The comparison ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string directory, string path)
        {
            // An empty or null directory is treated as the current working directory.
            var baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFullPath += Path.DirectorySeparatorChar;
            }

            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseFullPath, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
