/*
 * Turns push payloads from the notification center into action-center notifications and
 * periodically reconciles which of them have been dismissed. Process drops a payload that has no
 * message id, that has an action URL which is neither a deep link nor accepted by the URL
 * validator, or whose locale is not in the app's culture. Otherwise it builds button arguments, a
 * default click argument and analytics data, all compressed to strings, and shows the
 * notification. A periodic task started in the constructor compares unacknowledged push items in
 * history with active notification ids and reports missing ones as closed. Dispose disposes that
 * task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Tools;
using LorbeRel.Logging;
using LorbeRel.Shared;
using Action = LorbeRel.Core.Models.NotificationCenter.Contracts.Action;

namespace LorbeRel.Application.Core.Services.NotificationCenter;

public class PushNotificationProcessor : INotificationProcessor, IDisposable
{
    private const NotificationOrigin Origin = NotificationOrigin.Push;
    private const string ContentStackUid = "478npii220";
    private readonly LorbeRel.Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IActionCenterNotificationManager _notificationManager;
    private readonly IUrlValidator _urlValidator;
    private readonly Services.ToastNotifications.NotificationInteractedEventsSink _notificationInteractedEventsSink;
    private readonly INotificationCenterClient _ncClient;
    private readonly IAppSettingsManager _appSettingsManager;
    /// <summary>
    /// Created and started in the constructor with a five-minute interval; released only by
    /// Dispose.
    /// </summary>
    private readonly IPeriodicTask _checkClearedNotificationsTask;

    public PushNotificationProcessor(IActionCenterNotificationManager notificationManager,
        IUrlValidator urlValidator,
        IPeriodicTaskFactory periodicTaskFactory,
        Services.ToastNotifications.NotificationInteractedEventsSink notificationInteractedEventsSink,
        INotificationCenterClient ncClient, IAppSettingsManager appSettingsManager)
    {
        _notificationManager = notificationManager;
        _urlValidator = urlValidator;
        _notificationInteractedEventsSink = notificationInteractedEventsSink;
        _ncClient = ncClient;
        _appSettingsManager = appSettingsManager;
        _checkClearedNotificationsTask = periodicTaskFactory.Create(GetNotificationClearInterval());
        // clears the notifications processed outside of running app - i.e. when action center notification needs to be marked as acknowledged/opened after opening Melranex
        _checkClearedNotificationsTask.Start(CheckClearedNotifications, true);
    }

    public async Task Process(NotificationCenterPayload notification)
    {
        var userNotification = notification?.Message?.UserNotification;
        var messageId = notification?.Message?.Data?.Metadata?.MessageId;

        var ctaName = notification?.Message?.Data?.Event?.Attributes?.CtaName;

        // The analytics label prefers the title, falls back to the message id, and keeps only
        // letters.
        var analyticsLabel = (userNotification?.Title ?? messageId).LeaveOnlyLetters();
        var notificationCulture = notification?.Message?.Data?.Event?.Attributes?.UserLocale;

        // Validation runs first, so an invalid payload returns without reading settings. When the
        // payload carries a non-blank locale, the app's LocalizationCulture must contain it
        // according to ContainsIgnoringCase. A blank locale skips this check.
        if (!await ValidateNotification(userNotification, messageId) ||
            !notificationCulture.IsNullOrWhiteSpace() && !_appSettingsManager.Get().LocalizationCulture.ContainsIgnoringCase(notificationCulture))
        {
            return;
        }

        var actions = PrepareNotificationActions(userNotification, ctaName, messageId, analyticsLabel);

        // A single action doubles as the body-click action, so one CTA button gives the body and
        // the button the same compressed arguments. With zero or several actions, clicking the
        // body sends the MessageBodyClicked arguments instead.
        var defaultClickedAction = actions.Count() == 1
            ? actions.FirstOrDefault().Arguments
            : GetDefaultClickedAction(messageId);

        var inAppNotificationType = notification?.Message?.Data?.Event?.Type;

        _notificationManager.ShowNotification(new Notification
        {
            Title = userNotification.Title,
            Content = userNotification.Body,
            MessageId = messageId,
            Group = Consts.LorbeRelNotificationCenter,
            DefaultActionArguments = defaultClickedAction,
            Actions = actions,
            NotificationAnalyticsData = new NotificationAnalyticsData(ContentStackUid, analyticsLabel, null, Origin)
        }, NotificationIconType.AppImage, inAppNotificationType);
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        return IsPushNotification(payload);
    }

    private IEnumerable<NotificationAction> PrepareNotificationActions(UserNotification userNotification, string ctaName,
        string messageId, string analyticsLabel)
    {
        IEnumerable<NotificationAction> actions = Enumerable.Empty<NotificationAction>();

        // With no actions in the payload, a non-blank CTA name becomes a single button that
        // executes the in-app action; with neither, the result stays empty.
        if (userNotification.Actions.Length == 0 && !ctaName.IsNullOrWhiteSpace())
        {
            actions = new[]
            {
                new NotificationAction(ctaName, CreateExecuteInAppActionArgs(messageId)) // excecute in app action
            };
        }
        else if (userNotification.Actions.Length > 0)
        {
            actions = userNotification.Actions.Select(action => new NotificationAction(action.Name, CreateNotificationActionArgs(action, messageId, analyticsLabel)));
        }

        return actions;

    }

    private async Task<bool> ValidateNotification(UserNotification userNotification, string messageId)
    {
        if (messageId.IsNullOrWhiteSpace())
        {
            _log.Error("Bad push notification content received. Notification message id is null.");

            return false;
        }

        foreach (var action in userNotification.Actions)
        {
            // Deep-link URLs skip the validator, and any other URL must pass it. The first URL
            // that fails rejects the whole notification, so an empty action array always passes.
            var urlValid = action.Url.StartsWith(Consts.DeepLinkProtocol);

            if (!urlValid)
            {
                urlValid = await _urlValidator.ValidateUrl(action.Url);
            }

            if (!urlValid)
            {
                _log.Error("Bad push notification content received. CTA url is invalid.");

                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// Builds the compressed argument string for one payload button. A deep link is passed through
    /// unchanged, while any other URL gets the push tracking parameters. The analytics data uses a
    /// proceed_ label built from the letters of the button name, with ActionCenter origin.
    /// </summary>
    private string CreateNotificationActionArgs(Action action, string messageId, string analyticsLabel)
    {
        var actionArgs = new Dictionary<string, string>
        {
            { "MessageId", messageId }
        };

        if (action.Url.StartsWithIgnoringCase(Consts.DeepLinkProtocol))
        {
            actionArgs.Add(Consts.DeeplinkOpenDeeplink, action.Url);
        }
        else
        {
            actionArgs.Add(Consts.DeeplinkActionOpenUrl, FormatNotificationUrl(action.Url));
        }

        var analyticsData = new NotificationAnalyticsData(ContentStackUid, analyticsLabel, $"proceed_{action.Name.LeaveOnlyLetters()}", NotificationOrigin.ActionCenter);

        var notificationArgs = new NotificationActionArgs(Consts.LorbeRelNotificationCenter, actionArgs, analyticsData);

        return ObjectCompressor.CompressObject(notificationArgs);
    }

    /// <summary>
    /// Argument string for the CTA-only button: it carries the message id under the execute-in-app
    /// key and under MessageId, with no analytics data.
    /// </summary>
    private string CreateExecuteInAppActionArgs(string messageId)
    {
        var actionArgs = new Dictionary<string, string>
        {
            { Consts.DeeplinkExecuteInApp, messageId },
            { "MessageId", messageId }
        };

        var notificationArgs = new NotificationActionArgs(Consts.LorbeRelNotificationCenter, actionArgs, null);
        return ObjectCompressor.CompressObject(notificationArgs);
    }

    /// <summary>
    /// Argument string sent when the notification body, rather than a button, is clicked; it marks
    /// the click with MessageBodyClicked set to "1".
    /// </summary>
    private string GetDefaultClickedAction(string messageId)
    {
        var actionArgs = new Dictionary<string, string>
        {
            { "MessageBodyClicked", "1" },
            { "MessageId", messageId }
        };

        var notificationArgs = new NotificationActionArgs(Consts.LorbeRelNotificationCenter, actionArgs, null);
        return ObjectCompressor.CompressObject(notificationArgs);
    }

    /// <summary>
    /// For example, page becomes page?utm_medium=push&amp;utm_source=windows, while page?a=1
    /// becomes page?a=1&amp;utm_medium=push&amp;utm_source=windows.
    /// </summary>
    private string FormatNotificationUrl(string url)
    {
        // The parameters join an existing query string, or start one.
        return url + (url.Contains('?') ? "&" : "?") + "utm_medium=push&utm_source=windows";
    }

    private async Task CheckClearedNotifications()
    {
        // Ids still shown in the action center for this app's group, materialized once for the
        // loop below.
        var activeNotifications = _notificationManager.GetActiveNotificationIds(Consts.LorbeRelNotificationCenter).ToArray();

        // Requests up to int.MaxValue history items starting at 0. It keeps the unacknowledged
        // items whose stored payload parses as a push notification.
        var unacknowledgedNotificationCenterItems = _ncClient.History
            .Get(int.MaxValue, 0)
            .Where(item =>
                item.Tracked == AckTrackTypes.NotAcked && IsPushNotification(item.NotificationCenterPayload));

        foreach (var notificationCenterHistoryItem in unacknowledgedNotificationCenterItems)
        {
            // History ids are compared as strings with action-center ids. An unacknowledged item
            // that is no longer shown counts as dismissed and is reported closed, with an
            // analytics label taken from its payload title or, failing that, its id.
            var notClearedMessageIdString = notificationCenterHistoryItem.Id.ToString();
            var notClearedNotificationCenterItemIsStillInActionCenter =
                activeNotifications.Any(delegate (string id) { return id == notClearedMessageIdString; });
            if (!notClearedNotificationCenterItemIsStillInActionCenter)
            {
                var notificationCenterPayload =
                    JsonConvert.DeserializeObject<NotificationCenterPayload>(notificationCenterHistoryItem.NotificationCenterPayload,
                        JsonSerializerSettingsConfigurations.IgnoreMetadataPropertyHandling);

                _notificationInteractedEventsSink.NotifyAllNotificationClosed(new Notification
                {
                    MessageId = notClearedMessageIdString,
                    Group = Consts.LorbeRelNotificationCenter,
                    NotificationAnalyticsData = new NotificationAnalyticsData(ContentStackUid, (notificationCenterPayload?.Message?.UserNotification?.Title ?? notClearedMessageIdString).LeaveOnlyLetters(), null, NotificationOrigin.ActionCenter)
                });
            }
        }
        // The work above is synchronous; this await completes immediately.
        await Task.CompletedTask;
    }

    private bool IsPushNotification(NotificationCenterPayload payload)
    {
        return payload?.Message?.UserNotification != null;
    }

    /// <summary>
    /// A malformed or non-JSON payload counts as non-push instead of throwing, so one bad history
    /// item does not stop the scan.
    /// </summary>
    private bool IsPushNotification(string payload)
    {
        try
        {
            var notification = 
                JsonConvert.DeserializeObject<NotificationCenterPayload>(payload,
                    JsonSerializerSettingsConfigurations.IgnoreMetadataPropertyHandling);
            return IsPushNotification(notification);
        }
        catch
        {
            return false;
        }
    }

    private static TimeSpan GetNotificationClearInterval()
    {
        return TimeSpan.FromMinutes(5);
    }

    public void Dispose()
    {
        _checkClearedNotificationsTask.Dispose();
    }
}
