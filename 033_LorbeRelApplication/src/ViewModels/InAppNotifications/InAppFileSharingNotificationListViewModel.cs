/*
 * Keeps a popup list of DalroFen file-transfer notifications in step with the notification
 * handler, and tracks whether any transfer is under way. Activation forces a reload, while the
 * started, progress, requested and incoming-finished events reload only while the screen is
 * active, because RefreshNotifications returns early otherwise. A reload publishes a preview-clear
 * message and then rebuilds Notifications from the handler's pending entries followed by its
 * finished ones. IsDalroFenEnabled starts false and is set by the started and stopped handlers,
 * and both the reload and RefreshInProgress read it, so nothing loads until it becomes true.
 * Deactivation and a stop event empty the list.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Common;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Application.ViewModels.InAppNotifications
{
    /// <summary>
    /// Popup list of pending and finished file-transfer notifications. It is rebuilt from the
    /// notification handler on activation and on transfer events, and emptied whenever DalroFen
    /// stops.
    /// </summary>
    public class InAppFileSharingNotificationListViewModel : Screen,
        IUiEventHandler<FileTransferChange>,
        IUiEventHandler<DalroFenInAppNotificationPopupCloseRequest>,
        IEventHandler<DalroFenStarted>,
        IEventHandler<DalroFenStopped>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileShareProgressEvent>,
        IEventHandler<FileShareRequestedEvent>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettings;
        private readonly IDalroFenNotificationHandler _dropNotificationService;
        private readonly ILogger<InAppFileSharingNotificationListViewModel> _logger;
        private readonly ITransfersEntities _transfersEntities;
        private readonly ILoggerFactory _loggerFactory;
        private readonly INavigator _navigator;
        private bool _downloadingInProgress;
        private bool _notificationExists;
        private bool _isDalroFenEnabled;
        private bool _usedFileTransfer;

        /// <summary>
        /// Each of the four bool properties raises a change notification only when the value really
        /// changes, so refreshes that repeat the same result do not trigger bindings again.
        /// </summary>
        public bool DownloadingInProgress
        {
            get => _downloadingInProgress;
            set
            {
                if (_downloadingInProgress == value)
                {
                    return;
                }

                _downloadingInProgress = value;
                NotifyOfPropertyChange(nameof(DownloadingInProgress));
            }
        }

        public bool NotificationExists
        {
            get => _notificationExists;
            set
            {
                if (_notificationExists == value)
                {
                    return;
                }

                _notificationExists = value;
                NotifyOfPropertyChange(nameof(NotificationExists));
            }
        }

        public bool IsDalroFenEnabled
        {
            get => _isDalroFenEnabled;
            set
            {
                if (_isDalroFenEnabled == value)
                {
                    return;
                }

                _isDalroFenEnabled = value;
                NotifyOfPropertyChange(nameof(IsDalroFenEnabled));
            }
        }

        public bool UsedFileTransfer
        {
            get => _usedFileTransfer;
            set
            {
                if (_usedFileTransfer == value)
                {
                    return;
                }

                _usedFileTransfer = value;
                NotifyOfPropertyChange(nameof(UsedFileTransfer));
            }
        }

        /// <summary>
        /// Pending entries come first, then finished ones, each group in the order the handler
        /// returned it.
        /// </summary>
        public IObservableCollection<DalroFenInAppNotificationBase> Notifications { get; }
            = new BindableCollection<DalroFenInAppNotificationBase>();

        public InAppFileSharingNotificationListViewModel(
            IEventFacade eventFacade,
            IAppSettingsManager appSettings,
            IDalroFenNotificationHandler dropNotificationService,
            ITransfersEntities transfersEntities,
            ILoggerFactory loggerFactory,
            INavigator navigator)
        {
            _eventFacade = eventFacade;
            _appSettings = appSettings;
            _dropNotificationService = dropNotificationService;
            // The factory is kept as well as this logger, because every finished entry built in
            // LoadPendingAndFinishedTransfers gets its own typed logger.
            _logger = loggerFactory.CreateLogger<InAppFileSharingNotificationListViewModel>();
            _transfersEntities = transfersEntities;
            _loggerFactory = loggerFactory;
            _navigator = navigator;
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Clearing here means the popup always opens empty and is rebuilt on the next
            // activation.
            NotificationExists = false;
            Notifications.Clear();
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Force is needed because Caliburn.Micro's Screen sets IsActive only after
            // OnActivateAsync finishes, so an unforced refresh would hit the guard and return.
            await RefreshNotifications(true);
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task RefreshNotifications(bool force = false)
        {
            // While the popup is closed, events skip the reload. For example, a
            // FileShareProgressEvent still updates DownloadingInProgress but leaves the list
            // alone.
            if (!IsActive && !force)
            {
                return;
            }

            // UsedFileTransfer is read fresh from settings on every refresh that passes the guard.
            UsedFileTransfer = _appSettings.Get().IsMeshnetSentReceivedFiles;

            // The preview-clear message goes out on every refresh that passes the guard, even when
            // DalroFen is disabled and the list ends up empty.
            await _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage());
            await LoadPendingAndFinishedTransfers();
        }

        public async Task Close()
        {
            if (!IsActive)
            {
                return;
            }

            // This method only publishes a request to close the popup. When the screen is not
            // active nothing is published, so repeated close requests have no effect.
            await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
        }

        public async Task OpenFileTransfer(bool activeTransfersExists)
        {
            if (activeTransfersExists)
            {
                // The PublishAfter call, with a predicate that accepts any
                // ShowFileSharingMainWindow, is awaited before the window message is published.
                // This keeps the history request ordered after the main window.
                await _eventFacade.PublishAfter<ShowFileSharingMainWindow, ShowFileSharingHistory>(_ => true,
                    new ShowFileSharingHistory());
                await _eventFacade.PublishAsync(new ShowFileSharingMainWindow());
            }
            else
            {
                await _eventFacade.PublishAsync(new ShowFileSharingMainWindow());
            }

            // The popup is closed in both branches once the window messages have been sent.
            await Close();
        }

        public async Task Handle(DalroFenInAppNotificationPopupCloseRequest message, CancellationToken cancellationToken)
        {
            await Close();
        }

        private async Task LoadPendingAndFinishedTransfers()
        {
            // The list is cleared before the enabled check, so a disabled DalroFen always leaves
            // the list empty and NotificationExists false.
            Notifications.Clear();

            if (!IsDalroFenEnabled)
            {
                NotificationExists = false;
                return;
            }

            try
            {
                // Both results are turned into arrays so they are enumerated once and can be
                // checked by Length.
                var dalroFenPendingNotifications = (await _dropNotificationService.GetPendingTransferNotifications()).ToArray();
                var finishedDalroFenNotifications = (await _dropNotificationService.GetFinishedTransferNotifications()).ToArray();

                // When both lists are empty, the list stays empty from the earlier Clear and the
                // flag is set to false.
                if ((dalroFenPendingNotifications.Length == 0) && (finishedDalroFenNotifications.Length == 0))
                {
                    NotificationExists = false;
                    return;
                }

                // The flag is set to true before any entry is added.
                NotificationExists = true;

                foreach (var notification in dalroFenPendingNotifications)
                {
                    Notifications.Add(new DalroFenInAppNotificationPending(_eventFacade, notification));
                }

                foreach (var notification in finishedDalroFenNotifications)
                {
                    // Finished entries also get the navigator and their own logger, while pending
                    // entries get only the event facade.
                    Notifications.Add(new DalroFenInAppNotificationFinished(_eventFacade, _navigator, notification,
                        _loggerFactory.CreateLogger<DalroFenInAppNotificationFinished>()));
                }
            }
            catch (Exception exception)
            {
                // A failure in either query or in building an entry is logged by message only and
                // sets the flag to false. Entries added before the failure stay in the list.
                _logger.LogError("Failed to get file sharing notifications - {message}", exception.Message);
                NotificationExists = false;
            }
        }

        public Task Handle(FileTransferChange message, CancellationToken cancellationToken)
        {
            // Only the first entry with a matching TransferId is looked at, and it is removed only
            // if it is pending. A finished entry with the same id stays.
            var pendingNotification = Notifications.FirstOrDefault(x => x.TransferId == message.Transfer);

            if (pendingNotification != null && pendingNotification is DalroFenInAppNotificationPending)
            {
                Notifications.Remove(pendingNotification);
            }

            return Task.CompletedTask;
        }

        public async Task Handle(DalroFenStarted notification, CancellationToken cancellationToken)
        {
            // The flag is set before both refreshes because each of them checks it.
            IsDalroFenEnabled = true;
            await RefreshNotifications();
            await RefreshInProgress();
        }

        public async Task Handle(DalroFenStopped notification, CancellationToken cancellationToken)
        {
            IsDalroFenEnabled = false;
            NotificationExists = false;
            // The list is cleared directly, not through RefreshNotifications, so it empties even
            // while the popup is inactive.
            Notifications.Clear();
            await RefreshInProgress();
        }

        public async Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
        {
            await RefreshInProgress();

            // Only an Incoming finish reloads the list. Any other reason updates only
            // DownloadingInProgress.
            if (notification.TransferFinished.Reason == BrareVan.DalroFen.Entities.Sessions.TransferFinishedEventReason.Incoming)
            {
                await RefreshNotifications();
            }
        }

        public async Task Handle(FileShareProgressEvent notification, CancellationToken ct)
        {
            await RefreshInProgress();
            await RefreshNotifications();
        }

        public Task Handle(FileShareRequestedEvent notification, CancellationToken cancellationToken)
        {
            // A new request reloads the list only. DownloadingInProgress is left as it was.
            return RefreshNotifications();
        }

        /// <summary>
        /// Download is "in progress" while any transfer root is Ongoing or PendingReject. It is
        /// always false while DalroFen is disabled, and the flag check skips the entity query in
        /// that case.
        /// </summary>
        private Task RefreshInProgress()
        {
            var inProgress = IsDalroFenEnabled && _transfersEntities.GetAllWhere(
                s => s.Root.State is BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Ongoing
                or BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.PendingReject).Any();
            // Any is the only use of the query result, so the flag is true as soon as one matching
            // root exists.
            DownloadingInProgress = inProgress;
            return Task.CompletedTask;
        }
    }
}
