/*
 * Drives two header buttons, a notification bell and a file-sharing button, and hosts whichever of
 * two popup lists is open in the single InAppNotifications slot. Notification events ask the
 * in-app notification service whether anything new exists and store the answer in
 * _newNotificationsAvailable, from which the bell state is derived. Transfer events rescan every
 * transfer session to pick the file-sharing button state. Opening a panel first deactivates
 * whatever screen is active and then activates the requested list. Closing recomputes both button
 * states, clears both open flags and then deactivates the screen.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.Shell.Enums;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Settings;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Shared;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications
{
    public class InAppNotificationsContainerViewModel : Screen,
        IUiEventHandler<CloseInAppNotificationPopup>,
        IUiEventHandler<NewInAppNotificationAddedMessage>,
        IEventHandler<InAppNotificationExpired>,
        IEventHandler<InAppNotificationUpdated>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileSharingEnabledChanged>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileShareRequestedEvent>,
        IEventHandler<FileTransferChange>,
        IEventHandler<DalroFenStarted>,
        IEventHandler<DeclineAllPendingDownloadsEvent>,
        IEventHandler<MeshnetStateEvent>
    {
        /// <summary>
        /// Screen shown in InAppNotifications when the bell panel is opened.
        /// </summary>
        private readonly InAppNotificationListViewModel _inAppNotificationListViewModel;
        /// <summary>
        /// Screen shown in InAppNotifications when the file-sharing panel is opened.
        /// </summary>
        private readonly InAppFileSharingNotificationListViewModel _downloadNotificationPopupViewModel;
        private readonly ITransfersEntities _transferEntities;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly ILogger<InAppNotificationsContainerViewModel> _logger;
        /// <summary>
        /// Shared flag read by GetNotificationBellState; set from service queries and cleared when
        /// the bell panel opens.
        /// </summary>
        private bool _newNotificationsAvailable;
        private NotificationButtonState _notificationsState;
        /// <summary>
        /// Stays null until the first transfer-related event or panel action assigns it.
        /// </summary>
        private NotificationButtonState? _notificationsDownloadState;
        private bool _areNotificationsOpen;
        private bool _areDownloadNotificationsOpen;
        /// <summary>
        /// Holds at most one of the two list screens at a time; it is swapped rather than stacked.
        /// </summary>
        private Screen _inAppNotifications;
        private bool _showDownloadButton;
        private bool _leapEnabled;

        public InAppNotificationsContainerViewModel(
            InAppNotificationListViewModel inAppNotificationListViewModel,
            InAppFileSharingNotificationListViewModel downloadNotificationPopupViewModel,
            ITransfersEntities transferEntities,
            ICommandFactory commandFactory,
            IInAppNotificationService inAppNotificationService,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
            ILogger<InAppNotificationsContainerViewModel> logger)
        {
            _inAppNotificationListViewModel = inAppNotificationListViewModel;
            _downloadNotificationPopupViewModel = downloadNotificationPopupViewModel;
            _transferEntities = transferEntities;

            _inAppNotificationService = inAppNotificationService;
            _featureConfig = featureConfig;
            _logger = logger;

            // Both commands receive a CancellationToken from the relay command, but neither
            // handler uses it.
            NotificationsCommand = commandFactory.Create("NotificationsCommand", Notifications);
            ShowDownloadNotificationsCommand = commandFactory.Create("ShowDownloadNotificationsCommand", ShowDownloadNotifications);
        }

        public NotificationButtonState NotificationsState
        {
            get => _notificationsState;
            set
            {
                if (_notificationsState == value)
                {
                    return;
                }

                _notificationsState = value;
                NotifyOfPropertyChange(nameof(NotificationsState));
            }
        }

        public NotificationButtonState? NotificationsDownloadState
        {
            get => _notificationsDownloadState;
            set
            {
                // Equals covers the nullable case, so going from null to a value still raises a
                // change.
                if (Equals(_notificationsDownloadState, value))
                {
                    return;
                }

                _notificationsDownloadState = value;
                NotifyOfPropertyChange(nameof(NotificationsDownloadState));
            }
        }

        public bool AreNotificationsOpen
        {
            get => _areNotificationsOpen;
            private set
            {
                if (_areNotificationsOpen == value)
                {
                    return;
                }

                _areNotificationsOpen = value;
                // NotificationListTrayShown is derived from both open flags, so its change is
                // raised here as well as the flag's own.
                NotifyOfPropertyChange(nameof(NotificationListTrayShown));
                NotifyOfPropertyChange(nameof(AreNotificationsOpen));
            }
        }

        public bool AreDownloadNotificationsOpen
        {
            get => _areDownloadNotificationsOpen;
            private set
            {
                if (_areDownloadNotificationsOpen == value)
                {
                    return;
                }

                _areDownloadNotificationsOpen = value;
                NotifyOfPropertyChange(nameof(NotificationListTrayShown));
                NotifyOfPropertyChange(nameof(AreDownloadNotificationsOpen));
            }
        }

        public Screen InAppNotifications
        {
            get => _inAppNotifications;
            private set
            {
                if (Equals(_inAppNotifications, value))
                {
                    return;
                }

                _inAppNotifications = value;
                NotifyOfPropertyChange(nameof(InAppNotifications));
            }
        }

        public bool ShowDownloadButton
        {
            get => _showDownloadButton;
            set
            {
                if (_showDownloadButton == value)
                {
                    return;
                }

                _showDownloadButton = value;
                NotifyOfPropertyChange(nameof(ShowDownloadButton));
            }
        }

        public IAsyncRelayCommand NotificationsCommand { get; }
        public IAsyncRelayCommand ShowDownloadNotificationsCommand { get; }
        /// <summary>
        /// True while either panel is open; the notification handlers check it before touching the
        /// bell state.
        /// </summary>
        public bool NotificationListTrayShown => AreNotificationsOpen || AreDownloadNotificationsOpen;

        public bool LeapEnabled
        {
            get => _leapEnabled;
            set
            {
                if (_leapEnabled == value)
                {
                    return;
                }

                _leapEnabled = value;
                NotifyOfPropertyChange(nameof(LeapEnabled));
            }
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The feature flag is read only on activation, so a later config change is seen only
            // after the next activation.
            LeapEnabled = _featureConfig.CurrentValue.IsLeapDashboardEnabled;

            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Each of these transfer-related events triggers a full rescan of sessions rather than
        /// using the event's data.
        /// </summary>
        public Task Handle(FileShareStartedEvent notification, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(FileShareRequestedEvent notification, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(FileTransferChange message, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(DalroFenStarted message, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(DeclineAllPendingDownloadsEvent message, CancellationToken ct)
        {
            return SetDownloadsNotificationState();
        }

        public Task Handle(FileSharingEnabledChanged notification, CancellationToken cancellationToken)
        {
            // Shows or hides the file-sharing button directly from the event, independent of the
            // download state.
            ShowDownloadButton = notification.IsEnabled;
            return Task.CompletedTask;
        }

        public Task Handle(MeshnetStateEvent message, CancellationToken ct)
        {
            // Only the ON state resets the download button; every other mesh state leaves the
            // current value untouched.
            if (message.State != MeshnetState.ON)
            {
                return Task.CompletedTask;
            }

            NotificationsDownloadState = NotificationButtonState.NoNewNotifications;
            return Task.CompletedTask;
        }

        public Task Handle(CloseInAppNotificationPopup message, CancellationToken ct)
        {
            // The close is started without being awaited, so this handler returns before the panel
            // has finished closing.
            CloseInAppNotificationList().SafeIgnore();
            return Task.CompletedTask;
        }

        public Task Handle(NewInAppNotificationAddedMessage message, CancellationToken ct)
        {
            return OnNotificationCountChanged();
        }

        public async Task Handle(InAppNotificationExpired notification, CancellationToken ct)
        {
            await OnNotificationCountChanged();
        }

        public Task Handle(InAppNotificationUpdated message, CancellationToken ct)
        {
            // Unlike the add and expiry paths, the query is given the updated notification, so it
            // uses a different service call from OnNotificationCountChanged.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailableExceptProvided(message.Notification);

            // While a panel is open, the bell keeps its NotificationsPanelOpen state and is only
            // recomputed on close.
            if (!NotificationListTrayShown)
            {
                NotificationsState = GetNotificationBellState();
            }

            return Task.CompletedTask;
        }

        private async Task Notifications(CancellationToken ct)
        {
            _logger.LogUserJourneyEvent("NotificationsButtonClicked");

            // The bell command toggles: a second click while its panel is open closes it.
            if (AreNotificationsOpen)
            {
                await CloseInAppNotificationList();
                return;
            }

            // If the file-sharing list is active, it is shut down and its button state is
            // recomputed before the bell list takes the slot.
            if (InAppNotifications?.IsActive ?? false)
            {
                await InAppNotifications.DeactivateAsync(true);
                await SetDownloadsNotificationState();
                AreDownloadNotificationsOpen = false;
            }

            // The slot is assigned before activation so the view binds to the screen being
            // activated.
            InAppNotifications = _inAppNotificationListViewModel;
            await InAppNotifications.ActivateAsync();

            AreNotificationsOpen = true;
            // Opening the panel counts as seeing the notifications, so the flag is cleared and the
            // bell does not show new items after close.
            _newNotificationsAvailable = false;
            NotificationsState = NotificationButtonState.NotificationsPanelOpen;
        }

        private async Task ShowDownloadNotifications(CancellationToken ct)
        {
            _logger.LogUserJourneyEvent("FileSharingButtonClicked");

            if (AreDownloadNotificationsOpen)
            {
                await CloseInAppNotificationList();
                return;
            }

            // If the bell list is active, it is deactivated and the bell returns to its computed
            // state before the file-sharing list replaces it.
            if (InAppNotifications?.IsActive ?? false)
            {
                await InAppNotifications.DeactivateAsync(true);
                NotificationsState = GetNotificationBellState();
                AreNotificationsOpen = false;
            }

            InAppNotifications = _downloadNotificationPopupViewModel;
            await InAppNotifications.ActivateAsync();

            AreDownloadNotificationsOpen = true;
            // Unlike the bell path, this does not clear _newNotificationsAvailable; the download
            // state is rebuilt from sessions on close.
            NotificationsDownloadState = NotificationButtonState.NotificationsPanelOpen;
        }

        private async Task CloseInAppNotificationList()
        {
            // Button states are recomputed before the open flags drop, so the bell leaves
            // NotificationsPanelOpen even when nothing is active.
            NotificationsState = GetNotificationBellState();
            await SetDownloadsNotificationState();
            AreNotificationsOpen = false;
            AreDownloadNotificationsOpen = false;

            // Skips deactivation when no screen is assigned or the assigned one is already
            // inactive, for example when nothing was ever opened.
            if (InAppNotifications is not { IsActive: true })
            {
                return;
            }

            await InAppNotifications.DeactivateAsync(true);
        }

        private Task SetDownloadsNotificationState()
        {
            var allSessions = _transferEntities.GetAllSessions();

            // An incoming request that is queued or rejected takes priority over active transfers;
            // with one such incoming session and one active outgoing transfer, the result is
            // NewNotificationsAvailable.
            if (allSessions.Any(
                    session => session.Direction == InOut.Incoming
                        && session.Root.State
                        is SessionNodeStatus.RequestQueued
                        or SessionNodeStatus.RequestRejected))
            {
                NotificationsDownloadState = NotificationButtonState.NewNotificationsAvailable;
                return Task.CompletedTask;
            }

            // Any session with an active root transfer counts here, whatever its direction.
            if (allSessions.Any(session => session.Root.State == SessionNodeStatus.TransferActive))
            {
                NotificationsDownloadState = NotificationButtonState.TransferInProgress;
                return Task.CompletedTask;
            }

            // Reached when no incoming request is pending and no transfer is active; for example,
            // only an outgoing queued request gives NoNewNotifications.
            NotificationsDownloadState = NotificationButtonState.NoNewNotifications;

            return Task.CompletedTask;
        }

        private NotificationButtonState GetNotificationBellState()
        {
            // Maps the shared flag to one of two bell states; NotificationsPanelOpen is only ever
            // set by the Notifications command.
            return _newNotificationsAvailable
                ? NotificationButtonState.NewNotificationsAvailable
                : NotificationButtonState.NoNewNotifications;
        }

        private Task OnNotificationCountChanged()
        {
            // Used for both newly added and expired notifications, so either can turn the flag on
            // or off.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailable();

            if (!NotificationListTrayShown)
            {
                NotificationsState = GetNotificationBellState();
            }

            return Task.CompletedTask;
        }
    }
}
