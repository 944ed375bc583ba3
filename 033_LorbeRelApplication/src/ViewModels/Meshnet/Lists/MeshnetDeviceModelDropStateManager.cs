/*
 * Keeps each meshnet device's drop-area and transfer flags in step with file-sharing events by
 * editing the shared device models in place. Send, drop-area and reset messages touch only the
 * sender flags. Transfer lifecycle events recompute AnyTransfers and AnyPendingTransfers for every
 * device from the transfers store. Progress, finish, error and some meshnet state changes
 * recompute every device's download progress and then publish whether any transfer is under way.
 * Every handler runs synchronously except the progress handler, which awaits a UI event after
 * updating the models.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.DalroFen.Common;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using System.Linq;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    public class MeshnetDeviceModelDropStateManager :
        IEventHandler<SendFileMessage>,
        IEventHandler<FileListChangedInDropAreaMessage>,
        IEventHandler<ResetSendButtonState>,
        IEventHandler<FileShareRequestedEvent>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileShareHistoryCleared>,
        IEventHandler<FileTransferChange>,
        IEventHandler<DeclineAllPendingDownloadsEvent>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileShareErrorEvent>,
        IEventHandler<FileShareRefreshViewsEvent>,
        IEventHandler<DeviceModelListMerged>,
        IEventHandler<FileShareProgressEventDataUpdate>,
        IEventHandler<DalroFenStarted>,
        IEventHandler<MeshnetStateChanged>
    {
        /// <summary>
        /// Device models shared with the views; handlers mutate them directly, so no copy has to be
        /// kept in sync.
        /// </summary>
        private readonly MeshnetDeviceModelList _devices;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Queried afresh on each event for a peer's sessions; nothing from it is cached here.
        /// </summary>
        private readonly ITransfersEntities _transfersEntities;

        public MeshnetDeviceModelDropStateManager(MeshnetDeviceModelList meshnetDevices, IEventFacade eventFacade, ITransfersEntities transfersEntities)
        {
            _devices = meshnetDevices;
            _eventFacade = eventFacade;
            _transfersEntities = transfersEntities;
        }

        public Task Handle(SendFileMessage message, CancellationToken ct)
        {
            // A message for an IP with no matching device is ignored.
            var device = _devices.FirstWithIp(message.DeviceIp);
            if (device is null)
            {
                return Task.CompletedTask;
            }

            // IsDropAreaUpdated goes false here because the drop area now matches what was sent,
            // and AnyTransfers is set at once rather than waiting for the next recompute from the
            // store.
            device.LastSentFiles = message.Files;
            device.IsDropAreaUpdated = false;
            device.AnyTransfers = true;
            return Task.CompletedTask;
        }
        public Task Handle(FileListChangedInDropAreaMessage listChange, CancellationToken ct)
        {
            // Devices that never sent files are skipped, so their flag keeps whatever the reset
            // handler or the initial value gave it.
            foreach (var model in _devices.Where(d => d.LastSentFiles.Length != 0))
            {
                // SequenceEqual is order-sensitive: sent ["a","b"] against a drop area of
                // ["b","a"] gives updated true.
                var updated = !model.LastSentFiles.SequenceEqual(listChange.Items);
                if (updated != model.IsDropAreaUpdated)
                {
                    model.IsDropAreaUpdated = updated;
                }
            }

            return Task.CompletedTask;
        }

        public Task Handle(ResetSendButtonState notification, CancellationToken ct)
        {
            var device = _devices.FirstWithIp(notification.DeviceIp);
            if (device is null)
            {
                return Task.CompletedTask;
            }

            // Forces the flag on whatever the file lists hold; the next drop-area change
            // recomputes it only if this device has last-sent files.
            device.IsDropAreaUpdated = true;

            return Task.CompletedTask;
        }

        public Task Handle(FileShareRequestedEvent notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareStartedEvent notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareHistoryCleared notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(FileTransferChange notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(DeclineAllPendingDownloadsEvent notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareRefreshViewsEvent notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
        {
            // A finished share affects both the history flags and the progress bars, so both
            // recomputes run.
            SetTransferHistoryButtonState();
            UpdateAllSessionsProgress();

            return Task.CompletedTask;
        }

        public async Task Handle(FileShareProgressEventDataUpdate notification, CancellationToken ct)
        {
            // Models are updated before the UI event is published, so its subscribers see the new
            // progress values.
            UpdateAllSessionsProgress();
            await _eventFacade.PublishAsync(notification.ToUiEvent(), ct);
        }

        public Task Handle(FileShareErrorEvent notification, CancellationToken ct)
        {
            // Errors refresh progress only; the history flags wait for another event.
            UpdateAllSessionsProgress();

            return Task.CompletedTask;
        }

        public Task Handle(DeviceModelListMerged notification, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(DalroFenStarted e, CancellationToken ct)
        {
            SetTransferHistoryButtonState();

            return Task.CompletedTask;
        }

        public Task Handle(MeshnetStateChanged notification, CancellationToken cancellationToken)
        {
            // Only these two states recompute progress; any other state leaves the last progress
            // values on the models.
            switch (notification.State)
            {
                case MeshnetState.Running:
                case MeshnetState.ExpiryNearby:
                    UpdateAllSessionsProgress();
                    break;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds both history flags for every device from that device's peer sessions, so
        /// repeated events give the same result.
        /// </summary>
        private void SetTransferHistoryButtonState()
        {
            foreach (var device in _devices)
            {
                var deviceSessions = _transfersEntities.GetPeerSessions(device.DeviceIp);
                device.AnyTransfers = deviceSessions.Count != 0;
                // True only when some incoming session has a Pending root; the Count check skips
                // Any when a device has no sessions.
                device.AnyPendingTransfers = deviceSessions.Count != 0 &&
                    deviceSessions.Any(s => s.Root.State == BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Pending &&
                        s.Direction == BrareVan.DalroFen.Entities.Sessions.InOut.Incoming);
            }
        }

        /// <summary>
        /// Checks updates from all sessions and sets the progress for each model, which has downloads sessions.
        /// </summary>
        private void UpdateAllSessionsProgress()
        {
            // Set once and never cleared inside the loop, so it ends true if any device has an
            // active or finalized sent or download session. Example: device A has no sessions and
            // device B has one active sent session; both progress values are reset, yet isBundle
            // is true.
            var isBundle = false;

            foreach (var device in _devices)
            {
                var downloadSessions = _transfersEntities.GetDownloadsSessions(device.DeviceIp)
                    .Where(s => s.Root.State is BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Active or
                    BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Finalized).ToArray();

                // Sent sessions only feed isBundle; the progress bar reflects downloads alone.
                if (_transfersEntities.GetSentSessions(device.DeviceIp).Any
                    (s => s.Root.State is BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Active or
                    BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Finalized))
                {
                    isBundle = true;
                }

                if (downloadSessions.Length == 0)
                {
                    // A device with no active or finalized downloads gets its progress reset to
                    // the type's default.
                    device.ProgressBarValue = default;
                }
                else
                {
                    device.ProgressBarValue = downloadSessions.GetDownloadedPercent();
                    isBundle = true;
                }
            }

            // Published after the loop even when false, so listeners also learn when transfers
            // have stopped; the returned task is not awaited.
            _eventFacade.PublishAsync(new FileTransfersInProgress(isBundle));
        }
    }
}
