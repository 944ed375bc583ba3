/*
 * Keeps the downloads tree for the device at DeviceIp, built from the transfer store and kept
 * current by messaging events. FillTree clears the rows, bumps a generation counter and starts one
 * PopulateSession per stored download session without awaiting it; each one looks up the peer
 * device, then adds a top-level row per root child with nonzero state and recurses into its
 * children. Progress, finish, error and pause events match a session's rows by session id and file
 * name and refresh them in place; finish, error and pause also recompute the badge. Every change
 * to Items raises the IsTreeEmpty notification and recomputes the badge.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Resources;
using LorbeRel.Shared;

#endregion

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers
{
    public class FileSharingTransfersDownloadsViewModel : FileSharingTransfersBaseModel,
        IEventHandler<FileShareRefreshViewsEvent>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileShareProgressEvent>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileShareErrorEvent>,
        IEventHandler<FileSharePausedEvent>
    {
        private readonly ITransfersEntities _transfersEntities;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetServiceDevices _serviceDevices;

        public override string AutomationId => "MeshnetFileSharingTransfersDownloadTab";

        /// <summary>
        /// Session ids already turned into rows since the last clear. PopulateSession adds each
        /// session at most once, so a started event for a session FillTree already loaded does not
        /// duplicate its rows.
        /// </summary>
        private readonly HashSet<Guid> _existingSessions = new();

        /// <summary>
        /// Incremented by each FillTree. PopulateSession captures it before awaiting the device
        /// lookup and drops its rows if it changed: it captures 3, a second FillTree makes it 4,
        /// and the earlier call returns without adding anything.
        /// </summary>
        private int _fillGeneration;

        public TransferableItemModel Root
        {
            // The first TransferableItemModel in Items, or null when there is none.
            get => Items.OfType<TransferableItemModel>().FirstOrDefault();
            set
            {
                // An equal value causes no clear and no notification; otherwise SetRoot replaces
                // every item with this single value.
                if (Equals(Root, value))
                {
                    return;
                }
                SetRoot(value);
                NotifyOfPropertyChange(nameof(Root));
            }
        }

        public FileSharingTransfersDownloadsViewModel(ITransfersEntities transfersEntities,
            IEventFacade eventFacade, IMeshnetServiceDevices serviceDevices)
        {
            _transfersEntities = transfersEntities;
            _eventFacade = eventFacade;
            _serviceDevices = serviceDevices;

            // Subscribed before the first badge computation, so each later add, remove or clear
            // keeps IsTreeEmpty and the badge current.
            Items.CollectionChanged += ItemsOnCollectionChanged;

            SetBadgeVisibility();

            Name = TranslationKeys.Meshnet_File_Sharing_Downloads_Tab.GetValue();
        }

        public void FillTree()
        {
            Items.Clear();
            // Bumped before the store is read, so populate calls still awaiting a device lookup
            // from an earlier fill discard their results.
            _fillGeneration++;
            var sessions = _transfersEntities.GetDownloadsSessions(DeviceIp);
            if (sessions.Count == 0)
            {
                return;
            }

            _existingSessions.Clear();

            foreach (var session in sessions)
            {
                // Not awaited, so sessions load concurrently and rows can appear in the order the
                // device lookups finish rather than in store order.
                _ = PopulateSession(session);
            }
        }

        public async Task CancelAllDownloads()
        {
            // The click notification is fire-and-forget; the cancel event is awaited so that
            // FillTree rebuilds from the store only after the publish completes.
            _eventFacade.Publish(new CancelAllDownloadsClicked()).SafeIgnore();
            await _eventFacade.Publish(new CancelAllTransfersEvent(InOut.Incoming, DeviceIp));
            FillTree();
        }

        public async Task ClearCompletedDownloads()
        {
            _eventFacade.Publish(new ClearCompletedDownloadsClicked()).SafeIgnore();
            // The store is cleared first, then the cleared event goes out on the UI thread, then
            // the tree is rebuilt from the now smaller history.
            await _transfersEntities.ClearTransferHistoryAsync(DeviceIp, InOut.Incoming);
            await _eventFacade.PublishOnUIThreadAsync(new FileShareHistoryCleared());
            FillTree();
        }

        public async Task Handle(FileShareStartedEvent e, CancellationToken cancellationToken)
        {
            var session = _transfersEntities.GetSession(e.TransferStarted.TransferId);
            // Uploads arrive through the same event and are ignored here.
            if (session.Direction != InOut.Incoming)
            {
                return;
            }

            await PopulateSession(session);
        }

        public Task Handle(FileShareProgressEvent transferProgressEvent, CancellationToken cancellationToken)
        {
            var session = transferProgressEvent.Session;
            RefreshSessionState(session, transferProgressEvent.UpdateTime);
            return Task.CompletedTask;
        }

        public Task Handle(FileShareFinishedEvent e, CancellationToken ct)
        {
            if (e.Session is null)
            {
                // With no session attached, only the first row whose SessionId equals the transfer
                // id is removed; the collection change then recomputes the badge.
                TransferableItemModelUtilities.RemoveFirstWhere<TransferableItemModel>(Items, (i) => i.SessionId == e.TransferFinished.TransferId);
            }

            else
            {
                RefreshSessionState(e.Session, e.UpdateTime, true);
            }

            return Task.CompletedTask;
        }

        public Task Handle(FileShareErrorEvent errorEvent, CancellationToken cancellationToken)
        {
            var session = errorEvent.Session;
            RefreshSessionState(session, errorEvent.UpdateTime, true);
            return Task.CompletedTask;
        }

        public Task Handle(FileSharePausedEvent pauseEvent, CancellationToken cancellationToken)
        {
            RefreshSessionState(pauseEvent.Session, pauseEvent.UpdateTime, true);
            return Task.CompletedTask;
        }

        private async Task PopulateSession(Session session)
        {
            // HashSet.Add returns false for an id already present, which ends the call.
            if (!_existingSessions.Add(session.SessionId))
            {
                return;
            }

            var generation = _fillGeneration;
            var device = await _serviceDevices.GetDeviceByIp(session.Peer);
            // A later FillTree has cleared the tree meanwhile; it adds its own rows.
            if (generation != _fillGeneration)
            {
                return;
            }
            // Nodes with State 0 are skipped; each remaining root child becomes its own top-level
            // row with no parent item.
            foreach (var sessionNodes in session.Root.Children.Where((x) => x.State != 0))
            {
                PopulateSessionNode(session, sessionNodes, null, device);
            }
        }

        private void PopulateSessionNode(Session session, SessionNode node, TransferableItemModel parentTreeItem, LorbeRel.Core.Models.Meshnet.MeshnetDevice device)
        {
            // Children are built depth-first before the row is added, so Items changes once per
            // top-level row.
            var item = TransferableItemModelUtilities.BuildTransferableItemModel(session, node, parentTreeItem, _eventFacade, false,device);
            if (node.Children.Length > 0)
            {
                foreach (var sessionNodes in node.Children.Where((x) => x.State != 0))
                {
                    item.Children.Add(CreateSessionNodeChild(sessionNodes, item, session, device));
                }
            }

            Items.Add(item);
        }

        private TransferableItemModel CreateSessionNodeChild(SessionNode node,
            TransferableItemModel parentTreeItem, Session session, LorbeRel.Core.Models.Meshnet.MeshnetDevice device)
        {
            // Recurses through every nested level, again skipping State 0 nodes, and returns the
            // finished subtree to its caller.
            var item = TransferableItemModelUtilities.BuildTransferableItemModel(session, node, parentTreeItem, _eventFacade, false,device);
            if (node.Children.Length > 0)
            {
                foreach (var sessionFile in node.Children.Where((x) => x.State != 0))
                {
                    var nestedItem = CreateSessionNodeChild(sessionFile, item, session, device);
                    item.Children.Add(nestedItem);
                }
            }

            return item;
        }

        #region FileSharingMethods

        private void SetRoot(TransferableItemModel r)
        {
            // Clearing and adding each raise a collection change, so IsTreeEmpty and the badge are
            // updated twice.
            Items.Clear();
            Items.Add(r);
        }

        private void SetBadgeVisibility()
        {
            // Hidden when no row is Done or Failed; an empty tree also counts as hidden because
            // All is true for no items.
            BadgeIsHidden = Items.OfType<TransferableItemModel>().All(x => x.TransferStatus is not (SessionNodeStatus.Done or SessionNodeStatus.Failed));
            Refresh();
        }

        /// <summary>
        /// Pairs each top-level row of the session with the root child of the same FileName. A null
        /// session yields no pairs; a row whose name matches no root child makes First throw
        /// InvalidOperationException.
        /// </summary>
        private static (TransferableItemModel, SessionNode)[] ItemAndSessionNodesOfSession(TransferableItemModel[] transferableItemModels, Session session)
        {
            if (session is null)
            {
                return Array.Empty<(TransferableItemModel, SessionNode)>();
            }

            var treeItems = transferableItemModels
                .Where((item) => item.SessionId == session.SessionId).ToArray();
            var fileSessionNodes = session.Root.Children;
            return treeItems.Select((itemModel) => (itemModel, fileSessionNodes
                .First((sessionFile) => sessionFile.FileName == itemModel.Name))).ToArray();
        }

        private void RefreshSessionState(Session session, DateTime updateTime, bool updateBadge = false)
        {
            // Items is copied to an array before refreshing, so the pairs are taken from a
            // snapshot of the rows.
            var itemAndSessionNodes =
                ItemAndSessionNodesOfSession(Items.OfType<TransferableItemModel>().ToArray(), session);
            foreach (var (item, node) in itemAndSessionNodes)
            {
                // Each pair's row and its subtree are refreshed against the matching node using
                // the event's update time.
                TransferableItemModelUtilities.RefreshProgressInTree(item, node, updateTime);
            }

            if (updateBadge)
            {
                // Only finish, error and pause ask for this, since progress updates do not move a
                // row into Done or Failed.
                SetBadgeVisibility();
            }
        }

        #endregion

        private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange(nameof(IsTreeEmpty));
            SetBadgeVisibility();
        }

        /// <summary>
        /// Rebuilds the whole tree synchronously; the method has no await, so the returned task is
        /// already complete.
        /// </summary>
        public async Task Handle(FileShareRefreshViewsEvent notification, CancellationToken cancellationToken) => FillTree();
    }
}
