/*
 * Shows the pending incoming file-share sessions from one meshnet peer (picked by DeviceIp) as a
 * list the user can accept or decline. On activation the list is rebuilt from the transfer store
 * by merging sessions into Data by SessionId; on deactivation it is cleared. While the screen is
 * active, file-share events for that peer add, update or remove entries through
 * HandleTransferEvent, which drops events for other peers and logs failures. ConfirmSelected and
 * DeclineAll turn the checked state of the entries into accept and decline calls on the service,
 * then close the screen. DeviceIp has to be set before activation, because the refresh reads it.
 */
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Collections;
using BrareVan.DalroFen;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Notifications;
using Models = LorbeRel.Application.ViewModels.FileSharing.Models;
using EventMessages = LorbeRel.Application.ViewModels.FileSharing.Events;
using LocalExtensions = LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LocalEvents = LorbeRel.Application.ViewModels.FileSharing.Events;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.FileSharing
{
    public class FileSharingReviewViewModel : Caliburn.Micro.Screen,
        IUiEventHandler<LocalEvents.FileShareRequestedEvent>,
        IUiEventHandler<LocalEvents.FileShareStartedEvent>,
        IUiEventHandler<LocalEvents.FileShareRemovedEvent>,
        IUiEventHandler<LocalEvents.FileShareFinishedEvent>
    {
        private readonly MeshnetDeviceModelList _devices;
        private readonly ILogger<FileSharingViewModel> _logger;
        private readonly ITransfersEntities _transfers;
        private readonly IDalroFenServiceApp _dalroFen;
        
        /// <summary>
        /// A facade for events from MediatR.
        /// </summary>
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// IP address of the device to review transfers for
        /// </summary>
        public string DeviceIp
        {
            get => _deviceIp;
            set
            {
                // Ordinal comparison, so an equal value raises no change notification.
                if (string.Equals(_deviceIp, value, StringComparison.Ordinal))
                {
                    return;
                }

                _deviceIp = value;
                NotifyOfPropertyChange(nameof(DeviceIp));
            }
        }

        private string _deviceIp = string.Empty;

        
        /// <summary>
        /// Target device for transfers
        /// </summary>
        public MeshnetDeviceModel Device
        {
            get => _device;
            private set
            {
                // Reference equality: the same model instance raises no notification.
                if (_device == value)
                {
                    return;
                }

                _device = value;
                NotifyOfPropertyChange(nameof(Device));
            }
        }

        private MeshnetDeviceModel _device;
        
        /// <summary>
        /// List of pending FileShare transfers
        /// </summary>
        public ObservableRangeCollection<TransferableItemModel> Data { get; } =
            new ObservableRangeCollection<TransferableItemModel>();

        public FileSharingReviewViewModel(
            ITransfersEntities transfers,
            IDalroFenServiceApp dalroFen,
            MeshnetDeviceModelList devices,
            ILogger<FileSharingViewModel> logger,
            IEventFacade eventFacade)
        {
            _transfers = transfers;
            _dalroFen = dalroFen;
            _devices = devices;
            _logger = logger;
            _eventFacade = eventFacade;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The analytics event is not awaited; SafeIgnore passes any failure to the logger, so
            // the list refresh runs straight away.
            await base.OnActivateAsync(cancellationToken);
            _eventFacade.PublishAsync(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.View, "transfer_review", "all_transfers", null), cancellationToken).SafeIgnore(_logger);
            RefreshTransfers();
        }

        private void RefreshTransfers()
        {
            // Device stays in sync with DeviceIp on every refresh.
            Device = _devices.FirstWithIp(DeviceIp);
            
            var transfers = _transfers.GetUserIncomingPendingSessions(DeviceIp);
            // Devices without an IP are dropped before keying by IP; ToDictionary throws if two
            // devices share one IP.
            var devices = _devices.Where(d => !string.IsNullOrEmpty(d.DeviceIp))
                .ToDictionary(x => x.DeviceIp);

            // Items and sessions are matched by SessionId on both sides. The factory builds items
            // for a new session with its peer's device. The updater refreshes a matched item from
            // its session. RemoveExisting flags an item whose FileId is no longer found in the
            // session's file tree.
            Data.MergeFrom(
                transfers.ToArray(),
                new LocalExtensions.MergeExtensions.MergeSettings<TransferableItemModel, Session, Guid>(
                    item => item.SessionId,
                    item => item.SessionId,
                    x => x.ToTransfers(devices[x.Peer]),
                    (x, y) =>
                    {
                        y.Update(x);
                    })
                {
                    RemoveExisting =
                        (source, target) => source.Root.FindChild(target.FileId) == null
                });
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            // Clearing here pairs with the IsActive check in HandleTransferEvent: events are
            // ignored while inactive, and the list is rebuilt on the next activation.
            Data.Clear();
        }

        public Task Handle(LocalEvents.FileShareRequestedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(notification.TransferSession.Peer, () => OnTransferAdded(notification.TransferSession));
        }

        public Task Handle(LocalEvents.FileShareStartedEvent notification, CancellationToken cancellationToken)
        {
            // Once a session has started it no longer awaits review, so all of its entries are
            // removed.
            return HandleTransferEvent(notification.Session.Peer, () => OnTransferDeleted(notification.Session.SessionId));
        }

        public Task Handle(LocalEvents.FileShareRemovedEvent notification, CancellationToken cancellationToken)
        {
            // No peer is known, so the removal applies whatever device is shown; only the matching
            // session and file are removed.
            return HandleTransferEvent(peer: null, () => OnTransferDeleted(notification.SessionId, notification.FileId));
        }

        public Task Handle(LocalEvents.FileShareFinishedEvent notification, CancellationToken cancellationToken)
        {
            // Without a session object there is nothing to update from, so the entries are removed
            // instead, using TransferId as the session id.
            if (notification.Session == null)
            {
                return HandleTransferEvent(
                    peer: null,
                    () =>
                        OnTransferDeleted(notification.TransferFinished.TransferId,
                            notification.TransferFinished.AdditionalEventData.FileId));
            }

            return HandleTransferEvent(
                notification.Session.Peer,
                () => OnTransferUpdated(notification.Session, notification.TransferFinished.AdditionalEventData.FileId));
        }

        public void Close()
        {
            _eventFacade.PublishAsync(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, "close", "transfer_review", null), default);
        }

        private void OnTransferAdded(Session session)
        {
            var device = _devices.Single(x => x.DeviceIp == session.Peer);
            var transfers = session.ToTransfers(device);

            Data.AddRange(transfers);
        }

        private void OnTransferUpdated(Session session, string fileId)
        {
            // Takes the session's entries that the finished file affects: all of them when fileId
            // is empty, otherwise the matching file plus every non-file entry. ToArray takes a
            // snapshot, so Data can be changed inside the loop without breaking enumeration.
            var children = Data.Where(x => x.SessionId == session.SessionId && (string.IsNullOrEmpty(fileId) || x.FileId == fileId || x.ItemType != Models.ItemType.File)).ToArray();

            foreach (var child in children)
            {
                // An entry whose FileId is gone from the session tree is removed; the rest are
                // updated in place.
                var treeItem = session.Root.FindChild(child.FileId);

                if (treeItem == null)
                {
                    Data.Remove(child);
                    continue;
                }

                child.Update(session);
            }
        }

        private void OnTransferDeleted(Guid sessionId, string fileId = null)
        {
            // A null or empty fileId removes every entry of the session; otherwise only the entry
            // for that file is removed.
            var transfersToRemove = Data.Where(x => x.SessionId == sessionId && (string.IsNullOrEmpty(fileId) || x.FileId == fileId)).ToArray();

            Data.RemoveRange(transfersToRemove);
        }

        /// <summary>
        /// Executes transfer-related logic if the current window is open and the transfer is made by
        /// current device that is selected in FileSharingReview window.
        /// </summary>
        /// <param name="peer">Peer that initiated transfer action</param>
        /// <param name="action">Action to execute</param>
        private Task HandleTransferEvent(string peer, Action action)
        {
            // Events that arrive while the screen is not shown are dropped.
            if (!IsActive)
            {
                return Task.CompletedTask;
            }

            // A null peer skips the device filter. Otherwise the comparison is an ordinal string
            // match against DeviceIp.
            if (peer != null && !peer.Equals(DeviceIp))
            {
                return Task.CompletedTask;
            }

            try
            {
                // Exceptions are logged and not rethrown, so a failing update, such as Single in
                // OnTransferAdded finding no device or several for the peer, does not reach the
                // event publisher.
                action();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "FileSharingReview transfer refresh failed");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Executed when "Confirm" button is clicked
        /// </summary>
        public async Task ConfirmSelected()
        {
            _eventFacade.PublishAsync(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, "confirm_selected", "transfer_review", null)).SafeIgnore(_logger);
            // Only leaf File entries that are not in progress are considered; folders count only
            // through their files.
            var allTransfers = Data.SelectMany(x => x.GetLeafsOf(ite => ite.Children)).Where(
                    x => x.ItemType == ItemType.File &&
                         x.TransferStatus != SessionNodeStatus.InProgress)
                .ToArray();
            // Checked files are grouped per session. Example: session A with f1 checked and f2
            // unchecked, and session B with f3 unchecked, gives one accept for A with [f1].
            var toAccept = allTransfers
                .Where(x => x.IsChecked == true)
                .GroupBy(x => x.SessionId)
                .Select(x => new AcceptTransferInfo(x.Key, x.Select(f => f.FileId).ToArray()))
                .ToArray();

            if (toAccept.Length > 0)
            {
                await _dalroFen.AcceptTransfers(toAccept);
            }

            // A session with any accepted file is left out of the decline list. In the example
            // above, {A, B} minus {A} leaves only B to decline, and A's unchecked f2 is simply not
            // accepted.
            var toDecline = allTransfers
                .Where(x => x.IsChecked != true)
                .Select(x => x.SessionId)
                .Distinct()
                .Except(toAccept.Select(x => x.Id))
                .ToArray();

            if (toDecline.Length != 0)
            {
                await _dalroFen.DeclineTransfers(toDecline);
            }

            await TryCloseAsync();
        }

        /// <summary>
        ///     Executed when "Decline" button is clicked
        /// </summary>
        public async Task DeclineAll()
        {
            _eventFacade.PublishAsync(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, "decline_all", "transfer_review", null)).SafeIgnore(_logger);
            // Works on the top-level Data entries, not on leaves, and skips those in progress.
            // DeclineTransfers is called even when the list of ids is empty.
            var toDecline = Data
                .Where(x => x.TransferStatus != SessionNodeStatus.InProgress)
                .Select(x => x.SessionId)
                .Distinct()
                .ToArray();

            await _dalroFen.DeclineTransfers(toDecline);
            await TryCloseAsync();
        }
    }
}
