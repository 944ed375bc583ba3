/*
 * Keeps in-app notifications per current user in a repository and announces new ones through the
 * event facade. Reads drop obsolete rows first, then keep only unexpired items whose locale is
 * empty or passes ContainsIgnoringCase against the configured culture, newest first. Adding stamps
 * the user id, stores the row, and publishes messages only when the same locale rule passes. The
 * availability and deletion helpers all go through GetNotifications, so expired or other-locale
 * items are never seen by them.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace LorbeRel.Application.Services.InAppNotifications;

public class InAppNotificationService : IInAppNotificationService
{
    private readonly IInAppNotificationRepository _inAppNotificationRepository;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<AppSettings> _options;
    private readonly ILogger<InAppNotificationService> _log;
    private readonly ICurrentUser _user;

    public InAppNotificationService(
        IInAppNotificationRepository inAppNotificationRepository,
        IEventFacade eventFacade,
        IOptionsMonitor<AppSettings> options,
        ICurrentUser user,
        ILogger<InAppNotificationService> log)
    {
        _inAppNotificationRepository = inAppNotificationRepository;
        _eventFacade = eventFacade;
        _options = options;
        _user = user;
        _log = log;
    }

    /// <summary>
    /// Culture is read from the options monitor on every call, so a changed setting applies to the
    /// next read.
    /// </summary>
    public InAppNotificationData[] GetNotifications()
    {
        _inAppNotificationRepository.DropObsoleteRows();
        string locale = _options.CurrentValue.LocalizationCulture;
        return [.. _inAppNotificationRepository.Get(new InAppNotificationDataFilter(GetUserId()))
            .Where(item => IsNotExpired(item.AppNotification.Expiry) && (item.UserLocale.IsNullOrWhiteSpace() || locale.ContainsIgnoringCase(item.UserLocale)))
            .OrderByDescending(c => c.Created)];
    }

    public void AddNotification(InAppNotificationData inAppNotificationData)
    {
        // Stamped before insert so the per-user filter used by reads finds this row.
        inAppNotificationData.UserId = GetUserId();
        _inAppNotificationRepository.Insert(inAppNotificationData);
        ShowNotificationByLocale(inAppNotificationData);
    }

    private void ShowNotificationByLocale(InAppNotificationData inAppNotificationData)
    {
        string locale = _options.CurrentValue.LocalizationCulture;
        // A locale mismatch still stores the notification (in AddNotification) but publishes
        // nothing; it can appear later if the culture changes.
        if (!inAppNotificationData.UserLocale.IsNullOrWhiteSpace() && !locale.ContainsIgnoringCase(inAppNotificationData.UserLocale))
        {
            return;
        }
        // Publishing is not awaited; the returned result goes to SafeIgnore with the logger.
        _eventFacade
            .Publish(new NewInAppNotificationAddedMessage(inAppNotificationData))
            .SafeIgnore(_log);

        // The preview message is sent in addition to the added message unless SkipPreview is set.
        if (!inAppNotificationData.SkipPreview)
        {
            _eventFacade.Publish(new InAppNotificationPreviewRequestedMessage(inAppNotificationData))
                .SafeIgnore(_log);
        }
    }

    public void AddOneTimeNotification(InAppNotificationData inAppNotificationData)
    {
        // Not stored: the notification is only announced, by the same locale rule as stored ones.
        ShowNotificationByLocale(inAppNotificationData);
    }

    public bool NewNotificationAvailable()
    {
        return GetNotifications().Any(it => it.State == InAppNotificationState.New);
    }

    /// <summary>
    /// Compares by id, so another copy of the provided notification is also excluded.
    /// </summary>
    public bool NewNotificationAvailableExceptProvided(InAppNotificationData providedNotificationData)
    {
        return GetNotifications().Any(notification =>
            notification.State == InAppNotificationState.New &&
            !notification.EqualsById(providedNotificationData));
    }

    public void UpdateNotification(InAppNotificationData inAppNotificationData)
    {
        _inAppNotificationRepository.Update(inAppNotificationData);
    }

    public InAppNotificationData GetNotification(string messageId)
    {
        // Filters by both user id and message id; ListenNotificationExecuteInApp treats a result
        // with an empty Id as not found.
        return _inAppNotificationRepository.GetByMessageId(new InAppNotificationDataFilter(GetUserId(), messageId));
    }

    public void RemoveNotification(InAppNotificationData inAppNotificationData)
    {
        _inAppNotificationRepository.DeleteById(inAppNotificationData.Id);
    }

    public void DeleteMeshnetInvitationNotification(string inviteToken)
    {
        try
        {
            // Matches only the first action's parameters, and any exception in lookup or removal
            // is logged rather than rethrown.
            var notification = GetNotifications().FirstOrDefault(x => x.AppNotification.Actions.First().Parameters.Contains(inviteToken));
            RemoveNotification(notification!);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to delete notification: ");
        }
    }

    public void DeleteDarkWebMonitorNotifications(string email)
    {
        try
        {
            // Dark web notifications carry the address in their actions' parameters, escaped in deeplinks.
            var escapedEmail = Uri.EscapeDataString(email);
            // Iterates the array returned by GetNotifications, so deleting rows does not disturb
            // the loop.
            foreach (var notification in GetNotifications().Where(x => x.Type == InAppNotificationType.DarkWebMonitor
                && x.AppNotification.Actions.Any(action => action.Parameters.Contains(email) || action.Parameters.Contains(escapedEmail))))
            {
                RemoveNotification(notification);
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to delete notification: ");
        }
    }

    private static bool IsNotExpired(DateTime expiry)
        => expiry.ToUniversalTime() >= DateTime.UtcNow;

    private int GetUserId()
        => _user.User.Id;
}
