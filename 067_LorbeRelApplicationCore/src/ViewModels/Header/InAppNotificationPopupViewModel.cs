/*
 * Drives the notification popup. At construction it copies the manager's notifications into a
 * stack, shows the top one or a default no-new-notifications entry, and subscribes to the event
 * aggregator. When the manager publishes an interaction message, the popup pops its top entry and
 * closes. Closing publishes a close message, marks the popup inactive and unsubscribes it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Header;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class InAppNotificationPopupViewModel : Screen, IHandle<InAppNotificationInteractedMessage>
    {
        private object _popupPlacementTarget;
        private readonly IEventAggregator _eventAggregator;
        private readonly InAppNotificationManager _notificationManager;
        private readonly IMessagingBus _messagingBus;
        private bool _isActive;
        private DefaultInAppNotification _activeNotification;

        private readonly Stack<InAppNotification> _queuedNotifications = new Stack<InAppNotification>();

        public DefaultInAppNotification ActiveNotification
        {
            get => _activeNotification;
            set => Set(ref _activeNotification, value);
        }

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        /// <summary>
        /// IsActive comes from a private flag set through Set with its name, so bindings are
        /// notified when it changes.
        /// </summary>
        public override bool IsActive => _isActive;

        public InAppNotificationPopupViewModel(object target, IEventAggregator eventAggregator,
            InAppNotificationManager notificationManager, IMessagingBus messagingBus)
        {
            _popupPlacementTarget = target;
            _eventAggregator = eventAggregator;
            _notificationManager = notificationManager;
            _messagingBus = messagingBus;
            Set(ref _isActive, true, nameof(IsActive));
            eventAggregator.SubscribeOnPublishedThread(this);
            // The stack must be filled before activation, or the default entry would be shown even
            // when notifications exist.
            PopulateNotificationStack();
            ActivateNotification();
        }

        public async Task Close()
        {
            await _eventAggregator.PublishOnUIThreadAsync(new CloseInAppNotificationPopupMessage());
            Set(ref _isActive, false, nameof(IsActive));
            _eventAggregator.Unsubscribe(this);
            await TryCloseAsync();
        }

        public async Task PopNotification()
        {
            if (_queuedNotifications.Count > 0)
            {
                _queuedNotifications.Pop();
            }

            // NotificationCount counts the local stack, so the change is raised after each pop;
            // popping an empty stack is skipped but still closes.
            NotifyOfPropertyChange(nameof(NotificationCount));
            await Close();
        }

        public int NotificationCount => _queuedNotifications.Count;

        private void ActivateNotification()
        {
            // Pushing the list in order leaves its last item on top: for manager list [A, B, C],
            // Peek returns C.
            ActiveNotification = _queuedNotifications.Count > 0 ? _queuedNotifications.Peek() :
                new DefaultInAppNotification();
            if (ActiveNotification is RestartToUpdateInAppNotification)
            {
                // Opening the popup with the restart notification on top is reported on the bus.
                _messagingBus.RaiseEvent(new RestartAfterUpdateNotificationOpenedNotification());
            }
        }
        
        private void PopulateNotificationStack()
        {
            foreach (var notification in _notificationManager.Notifications)
            {
                _queuedNotifications.Push(notification);
            }
        }

        public async Task HandleAsync(InAppNotificationInteractedMessage message, CancellationToken cancellationToken = default)
        {
            await PopNotification();
        }
    }
}
