/*
 * Keeps the user's in-app notifications. Persistent ones live in a repository scoped by the
 * current user's id, and one-time ones live in an in-memory list that exists only as long as this
 * instance. Adding a notification publishes UI messages for the list and a preview; for stored
 * notifications this is gated by locale. Reads first purge obsolete rows. They return unexpired
 * one-time notifications first, then unexpired stored ones matching the app locale, newest first.
 * The unread checks and the Meshnet invitation removal build on this listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public class InAppNotificationService : IInAppNotificationService
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IInAppNotificationRepository _inAppNotificationRepository;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly CurrentUser _user;

        /// <summary>
        /// Entries are never stored or removed here. They drop out of GetNotifications only once
        /// their expiry passes, and they skip the locale filter and the sorting.
        /// </summary>
        private readonly List<InAppNotificationData> _oneTimeNotifications = new ();

        public InAppNotificationService(IInAppNotificationRepository inAppNotificationRepository, IEventFacade eventFacade, IAppSettingsManager appSettingsManager, CurrentUser user)
        {
            _inAppNotificationRepository = inAppNotificationRepository;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            _user = user;
        }

        public InAppNotificationData[] GetNotifications()
        {
            _inAppNotificationRepository.DropObsoleteRows();

            var locale = _appSettingsManager.Get().LocalizationCulture;

            // A stored item passes when its locale is blank or ContainsIgnoringCase finds it in
            // the app culture, e.g. locale "de" against culture "de-DE".
            return _oneTimeNotifications.Where(item => IsNotExpired(item.AppNotification.Expiry))
                .Concat(_inAppNotificationRepository
                                .Get(new InAppNotificationDataFilter(GetUserId(), int.MaxValue, 0))
                                .Where(item => IsNotExpired(item.AppNotification.Expiry)
                                            && (item.UserLocale.IsNullOrWhiteSpace()
                                                || locale.ContainsIgnoringCase(item.UserLocale)))
                                            .OrderByDescending(c => c.Created))
                .ToArray();
        }

        /// <summary>
        /// The user id is set before insert so the user-scoped queries find the row. The locale
        /// check only decides whether the UI is told; the row is stored either way. Meshnet
        /// notifications also trigger an invitation list refresh.
        /// </summary>
        public void AddNotification(InAppNotificationData inAppNotificationData)
        {
            inAppNotificationData.UserId = GetUserId();
            _inAppNotificationRepository.Insert(inAppNotificationData);

            ShowNotificationByLocale(inAppNotificationData);

            if (inAppNotificationData.InAppNotificationType is InAppNotificationEventType.Meshnet)
            {
                _eventFacade.PublishOnUIThreadAsync(new RefreshMeshnetInvitationListMessage());
            }
        }

        private void ShowNotificationByLocale(InAppNotificationData inAppNotificationData)
        {
            var locale = _appSettingsManager.Get().LocalizationCulture;
            if (inAppNotificationData.UserLocale.IsNullOrWhiteSpace()
                || locale.ContainsIgnoringCase(inAppNotificationData.UserLocale))
            {
                _eventFacade.PublishOnUIThreadAsync(new NewInAppNotificationAddedMessage(inAppNotificationData));
                _eventFacade.PublishOnUIThreadAsync(new InAppNotificationPreviewRequestedMessage(inAppNotificationData));
            }
        }

        /// <summary>
        /// One-time notifications skip the repository, the user id and the locale check, and are
        /// always announced.
        /// </summary>
        public void AddOneTimeNotification(InAppNotificationData inAppNotificationData)
        {
            _oneTimeNotifications.Add(inAppNotificationData);
            _eventFacade.PublishOnUIThreadAsync(new NewInAppNotificationAddedMessage(inAppNotificationData));
            _eventFacade.PublishOnUIThreadAsync(new InAppNotificationPreviewRequestedMessage(inAppNotificationData));
        }

        /// <summary>
        /// Goes through GetNotifications, so expired and other-locale notifications never count as
        /// unread, and each call also purges obsolete rows.
        /// </summary>
        public bool NewNotificationAvailable()
        {
            var unreadNotificationsCount = GetNotifications().Where(it => it.State == InAppNotificationState.NotSeen).ToArray();

            return unreadNotificationsCount.Any();
        }

        /// <summary>
        /// Same as NewNotificationAvailable, but the given notification is excluded by id.
        /// </summary>
        public bool NewNotificationAvailableExceptProvided(InAppNotificationData providedNotificationData)
        {
            var unreadNotificationsCount = GetNotifications()
                .Where(notification => notification.State == InAppNotificationState.NotSeen && !notification.EqualsById(providedNotificationData))
                .ToArray();

            return unreadNotificationsCount.Any();
        }

        public void UpdateNotification(InAppNotificationData inAppNotificationData)
        {
            _inAppNotificationRepository.Update(inAppNotificationData);
        }

        public InAppNotificationData GetNotification(string messageId)
        {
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
                // Picks the listed notification whose first action's Parameters contain the token.
                // Any exception on the way, such as from a notification with no actions or from no
                // match, is logged and swallowed.
                var notification = GetNotifications().Find(x => x.AppNotification.Actions.First().Parameters.Contains(inviteToken));
                RemoveNotification(notification);
            }
            catch (Exception e)
            {
                _log.Error("Failed to delete notification: ", e);
            }
        }

        /// <summary>
        /// The comparison is inclusive, so an expiry equal to the current UTC time still counts as
        /// live. Non-UTC values are converted first, and ToUniversalTime treats Unspecified as
        /// local.
        /// </summary>
        private bool IsNotExpired(DateTime expiry)
        {
            return expiry.ToUniversalTime() >= DateTime.UtcNow;
        }

        private int GetUserId()
        {
            return _user.User().Id;
        }
    }
}
