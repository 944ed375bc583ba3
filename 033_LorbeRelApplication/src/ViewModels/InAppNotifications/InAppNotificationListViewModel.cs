/*
 * Shows the general in-app notification list popup. On activation it publishes a preview-clear
 * message and rebuilds the list from the notification service. It then marks each New entry
 * Unread, publishes a shown event with its age for every entry, and finally publishes one
 * state-changed message covering the entries it changed. Added and expired messages change the
 * list directly, and deactivation empties it.
 */
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications
{
    public class InAppNotificationListViewModel : Screen,
        IUiEventHandler<InAppNotificationPopupCloseRequest>,
        IUiEventHandler<InAppNotificationExpired>,
        IUiEventHandler<NewInAppNotificationAddedMessage>
    {

        private readonly IEventFacade _eventFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IInAppNotificationImageFallbackProvider _inAppNotificationImageFallbackProvider;
        private readonly ILoggerFactory _loggerFactory;

        /// <summary>
        /// Each item wraps one InAppNotificationData. Expiry removes items by that data's Id.
        /// </summary>
        public IObservableCollection<InAppNotification> Notifications { get; } = new BindableCollection<InAppNotification>();

        public InAppNotificationListViewModel(IEventFacade eventFacade,
            IInAppNotificationService inAppNotificationService,
            IInAppNotificationImageFallbackProvider inAppNotificationImageFallbackProvider,
            ILogger<InteractiveInAppNotification> logger,
            ILoggerFactory loggerFactory)
        {
            _eventFacade = eventFacade;
            _inAppNotificationService = inAppNotificationService;
            _inAppNotificationImageFallbackProvider = inAppNotificationImageFallbackProvider;
            _loggerFactory = loggerFactory;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The order is: clear previews, empty the list, repopulate it, then update states. All
            // of this finishes before base activation.
            await ClearPreviewNotifications();
            Notifications.Clear();
            PopulateNotifications();
            await UpdateNotificationStates();
            await base.OnActivateAsync(cancellationToken);
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            Notifications.Clear();
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public async Task Close()
        {
            if (!IsActive)
            {
                return;
            }

            await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
        }

        public async Task Handle(InAppNotificationPopupCloseRequest message, CancellationToken cancellationToken)
        {
            await Close();
        }

        public async Task Handle(InAppNotificationExpired message, CancellationToken cancellationToken)
        {
            // The null-conditional means items without NotificationData never match an expired id
            // and are kept.
            Notifications.RemoveAll(x => x.NotificationData?.Id == message.ExpiredNotificationGuid);
            await Task.CompletedTask;
        }

        public async Task Handle(NewInAppNotificationAddedMessage message, CancellationToken cancellationToken)
        {
            // Items are added even while the popup is inactive. Activation clears the list before
            // repopulating, so they are not duplicated when it reopens.
            AddNotification(message.InAppNotification);
            await Task.CompletedTask;
        }

        private async Task UpdateNotificationStates()
        {
            var tasks = new List<Task>();
            var affectedNotifications = new List<InAppNotificationData>();
            foreach (var item in Notifications)
            {
                // Only New becomes Unread. Entries in any other state keep their state but still
                // get a shown event.
                if (item.NotificationData.State == InAppNotificationState.New)
                {
                    item.NotificationData.State = InAppNotificationState.Unread;
                    affectedNotifications.Add(item.NotificationData);
                }

                tasks.Add(_eventFacade.PublishAsync(
                    new InAppNotificationShown(
                        item.NotificationData,
                        InAppInteractiveNotificationClickedSource.List,
                        GetNotificationAge(item.NotificationData))));
            }

            // The shown events are published together and all awaited before the single
            // state-changed message. That message is skipped when no entry changed state.
            await Task.WhenAll(tasks);
            if (affectedNotifications.Count > 0)
            {
                await _eventFacade.PublishAsync(new InAppNotificationsStateChanged(affectedNotifications));
            }
        }

        private Task ClearPreviewNotifications()
        {
            return _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage());
        }

        private void PopulateNotifications()
        {
            foreach (var notificationData in _inAppNotificationService.GetNotifications())
            {
                AddNotification(notificationData);
            }
        }

        private TimeSpan GetNotificationAge(InAppNotificationData notificationData)
        {
            // Created is converted to UTC before subtracting. For example, an entry created at
            // 10:00 UTC and shown at 10:05 UTC has an age of five minutes.
            return DateTime.UtcNow - notificationData.Created.ToUniversalTime();
        }

        private void AddNotification(InAppNotificationData notificationData)
        {
            // Data without an AppNotification is skipped, because the title and body are taken
            // from it.
            if (notificationData.AppNotification == null)
            {
                return;
            }

            // The fallback provider is called on the data before the wrapper is built from it.
            _inAppNotificationImageFallbackProvider.ReplaceIconWithFallbackIfMissing(notificationData);
            Notifications.Add(new InteractiveInAppNotification(_eventFacade,
                notificationData, notificationData.AppNotification.Title, notificationData.AppNotification.Body,
                _loggerFactory.CreateLogger<InteractiveInAppNotification>(), ""));
        }
    }
}
