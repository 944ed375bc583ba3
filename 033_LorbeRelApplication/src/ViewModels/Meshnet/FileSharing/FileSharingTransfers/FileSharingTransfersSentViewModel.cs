/*
 * Shows the outgoing file transfers for one peer device as a tree of session items, each holding
 * nested file and folder items. FillTree rebuilds the whole tree from stored sent sessions for
 * DeviceIp. The event handlers only patch progress and status on sessions already in the tree, so
 * a session missing from Items is ignored until the next rebuild. Items is the shared state: every
 * change to it re-raises IsTreeEmpty and recomputes the badge, which stays visible only while some
 * session is active, pending or paused.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers
{
    public class FileSharingTransfersSentViewModel : FileSharingTransfersBaseModel,
        IEventHandler<FileShareRefreshViewsEvent>,
        IEventHandler<FileShareProgressEventDataUpdate>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileShareErrorEvent>,
        IEventHandler<FileSharePausedEvent>
    {
        private readonly ITransfersEntities _transfersEntities;
        private readonly IDalroFenServiceApp _dalroFenService;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetServiceDevices _serviceDevices;

        public override string AutomationId => "MeshnetFileSharingTransfersSentTab";

        /// <summary>
        /// Reads the first session item in Items, or null when the tree is empty. Setting it
        /// replaces the whole collection with that single item, and nothing happens when the value
        /// already equals the root.
        /// </summary>
        public TransferableItemModel Root
        {
            get
            {
                return Items.OfType<TransferableItemModel>().FirstOrDefault();
            }
            set
            {
                if (Equals(Root, value))
                {
                    return;
                }

                SetRoot(value);
                NotifyOfPropertyChange(nameof(Root));
            }
        }

        /// <summary>
        /// Subscribes to collection changes before anything else, so every later Clear or Add keeps
        /// IsTreeEmpty and the badge current. The first SetBadgeVisibility runs on an empty
        /// collection and so hides the badge.
        /// </summary>
        public FileSharingTransfersSentViewModel(ITransfersEntities transfersEntities, IDalroFenServiceApp dalroFenService,
            IEventFacade eventFacade, IMeshnetServiceDevices serviceDevices)
        {
            Items.CollectionChanged += ItemsOnCollectionChanged;
            _dalroFenService = dalroFenService;
            _eventFacade = eventFacade;
            _serviceDevices = serviceDevices;
            _transfersEntities = transfersEntities;
            SetBadgeVisibility();
            Name = TranslationKeys.FileShareSentTab.GetValue();
        }

        public async Task FillTree()
        {
            // Clears first, so an empty DeviceIp or a peer with no sent sessions leaves an empty
            // tree rather than stale items.
            Items.Clear();
            if (string.IsNullOrEmpty(DeviceIp))
            {
                return;
            }

            var peerSessions = _transfersEntities.GetSentSessions(DeviceIp);
            if (peerSessions.Count == 0)
            {
                return;
            }

            // Only devices with a valid IP are kept, keyed by DeviceIp; each session's Peer is
            // then used as the key to find its device.
            var devices = (await _serviceDevices.Devices())
                .Where(x => x.HasValidIp())
                .ToDictionary(x => x.DeviceIp, x => x);

            foreach (var peerSession in peerSessions)
            {
                PopulatePeerSession(peerSession, devices[peerSession.Peer]);
            }
        }

        /// <summary>
        /// Publishes the click notification without awaiting it, then asks the service to cancel
        /// each sent session whose root is still Pending. Active or paused sessions are left alone,
        /// and the tree is not rebuilt here, so visible changes come through later transfer events.
        /// </summary>
        public Task CancelAllPendingSentTransfers()
        {
            _eventFacade.Publish(new CancelAllPendingTransfersClicked()).SafeIgnore();
            foreach (var session in _transfersEntities.GetSentSessions(DeviceIp)
                         .Where(x => x.Root.State == SessionNodeStatus.Pending))
            {
                _dalroFenService.CancelTransfer(session.SessionId);
            }

            return Task.CompletedTask;
        }

        public async Task CancelAllSentTransfers()
        {
            _eventFacade.Publish(new CancelAllSentTransfersClicked()).SafeIgnore();
            // Awaited so the cancel-all event is handled before FillTree reloads the sessions from
            // storage.
            await _eventFacade.Publish(new CancelAllTransfersEvent(InOut.Outgoing, DeviceIp));
            await FillTree();
        }

        public async Task ClearCompletedSentTransfers()
        {
            _eventFacade.Publish(new ClearCompletedSentTransfersClicked()).SafeIgnore();
            // Clears the stored outgoing history for this device, announces it on the UI thread,
            // then rebuilds from what remains.
            await _transfersEntities.ClearTransferHistoryAsync(DeviceIp, InOut.Outgoing);
            await _eventFacade.PublishOnUIThreadAsync(new FileShareHistoryCleared());
            await FillTree();
        }

        /// <summary>
        /// Progress updates refresh the tree without recomputing the badge; the started, paused,
        /// finished and error handlers pass true so the badge follows their status change.
        /// </summary>
        public Task Handle(FileShareProgressEventDataUpdate dalroFenProgressEvent,
            CancellationToken cancellationToken)
        {
            RefreshSessionState(dalroFenProgressEvent.Session, dalroFenProgressEvent.UpdateTime);
            return Task.CompletedTask;
        }

        public Task Handle(FileSharePausedEvent notification, CancellationToken cancellationToken)
        {
            RefreshSessionState(notification.Session, notification.UpdateTime, true);
            return Task.CompletedTask;
        }

        public Task Handle(FileShareStartedEvent dalroFenStartedEvent, CancellationToken cancellationToken)
        {
            RefreshSessionState(dalroFenStartedEvent.Session, dalroFenStartedEvent.UpdateTime, true);
            return Task.CompletedTask;
        }

        public Task Handle(FileShareFinishedEvent e, CancellationToken ct)
        {
            if (e.Session == null) // the session is no longer available, so remove it from the transfer history
            {
                Items.RemoveFirstWhere<TransferableItemModel>(i => i.SessionId == e.TransferFinished.TransferId);
            }
            else
            {
                RefreshSessionState(e.Session, e.UpdateTime, true);
            }

            return Task.CompletedTask;
        }

        public Task Handle(FileShareErrorEvent errorEvent, CancellationToken cancellationToken)
        {
            RefreshSessionState(errorEvent.Session, errorEvent.UpdateTime, true);
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Finds the top-level session item with the same SessionId and walks its tree against
        /// session.Root. Sessions not in the tree, such as ones sent to another device, are
        /// ignored. Stale updates are dropped inside RefreshProgressInTree by comparing times.
        /// </summary>
        private void RefreshSessionState(Session session, DateTime updateTime, bool updateBadge = false)
        {
            var sessionId = session.SessionId;
            var viewModelSessionNode =
                Items.OfType<TransferableItemModel>().FirstOrDefault(item =>
                    item.SessionId == sessionId);
            if (viewModelSessionNode == null)
            {
                return;
            }

            TransferableItemModelUtilities.RefreshProgressInTree(viewModelSessionNode, session.Root, updateTime);
            if (updateBadge)
            {
                SetBadgeVisibility();
            }
        }

        /// <summary>
        /// Builds one parentless, expanded session item with its created time converted to local
        /// time, then fills it depth-first from the root node's children. Statuses are copied from
        /// session.Root before Add, so the badge recompute fired by Add already sees the real
        /// status.
        /// </summary>
        private void PopulatePeerSession(Session session, MeshnetDevice device)
        {
            MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexNameFromDevice(device, session.Peer, out var username, out var melranexName);
            var sessionTreeItemModel = new ItemTransferSessionModel(parent: null,
                session.SessionId,
                TranslationKeys.FileShareTransferSession.GetValue(),
                string.Empty,
                string.Empty,
                session.CreatedTime.ToLocalTime(),
                _eventFacade,
                session.Direction,
                username,
                melranexName) { IsExpanded = true, IsTransferSessionModel = true };

            foreach (var node in session.Root.Children)
            {
                PopulateSessionNode(session, node, sessionTreeItemModel, device);
            }

            TransferableItemModelUtilities.SetStatusesFromDatabase(sessionTreeItemModel, session.Root);
            Items.Add(sessionTreeItemModel);
        }

        private void PopulateSessionNode(Session session, SessionNode node, TransferableItemModel parentTreeItem, MeshnetDevice device)
        {
            // Each node is attached to its parent before its own children are built, so the item
            // tree mirrors the session node tree top-down.
            var nodeTreeItem = TransferableItemModelUtilities.BuildTransferableItemModel(session, node, parentTreeItem, _eventFacade, isOpenFileLocationOnFailEnabled: true, device: device);
            parentTreeItem.Children.Add(nodeTreeItem);
            foreach (var child in node.Children)
            {
                PopulateSessionNode(session, child, nodeTreeItem, device);
            }
        }
        
        private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange(nameof(IsTreeEmpty));
            SetBadgeVisibility();
        }

        /// <summary>
        /// Clear and Add each raise CollectionChanged, so IsTreeEmpty and the badge are recomputed
        /// twice on a root swap.
        /// </summary>
        private void SetRoot(TransferableItemModel r)
        {
            Items.Clear();
            Items.Add(r);
        }

        private void SetBadgeVisibility()
        {
            // Only top-level session items are checked; one Paused session among several finished
            // ones keeps the badge visible.
            BadgeIsHidden = !Items.OfType<TransferableItemModel>().Any(x =>
                x.TransferStatus is SessionNodeStatus.Active or SessionNodeStatus.Pending or SessionNodeStatus.Paused);

            Refresh();
        }

        /// <summary>
        /// A refresh request discards the current tree and rebuilds it from storage for the current
        /// DeviceIp.
        /// </summary>
        public async Task Handle(FileShareRefreshViewsEvent notification, CancellationToken cancellationToken)
        {
            await FillTree();
        }
    }
}
