/*
 * Builds a checkable tree of the incoming pending file-share sessions for the device at DeviceIp.
 * Each of the four file-share events it handles triggers a full rebuild through FillTree. Each
 * session's root children become top-level items, with their descendants built recursively, and
 * every node starts checked. When an item is added, the handler subscribes to it and to its whole
 * subtree. After that, any property change recomputes the header checkbox state and TotalFileSize,
 * which is the summed Size of checked leaf items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.Localization;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ItemType = LorbeRel.Application.ViewModels.FileSharing.Models.ItemType;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers
{
    public class FileSharingTransfersPendingDownloadsViewModel : FileSharingTransfersBaseModel,
        IUiEventHandler<FileShareRequestedEvent>,
        IUiEventHandler<FileShareStartedEvent>,
        IUiEventHandler<FileShareErrorEvent>,
        IEventHandler<FileShareRefreshViewsEvent>
    {
        private readonly ITransfersEntities _transfers;

        private string? _peer;
        private TransferDetailedFile? _detailedFile;
        private long _totalFileSize;
        /// <summary>
        /// Starts as true to match newly built items, which are all checked; null stands for a
        /// mixed selection.
        /// </summary>
        private bool? _headerIsChecked = true;

        public override string? AutomationId => "FileSharingTransfersPendingDownloadsTab";

        /// <summary>
        /// Raised with the header value, where a mixed (null) header is reported as true.
        /// </summary>
        public event EventHandler<bool>? AnySelectedChanged;

        public string? Peer
        {
            get => _peer;
            set
            {
                if (!string.Equals(_peer, value, StringComparison.Ordinal))
                {
                    _peer = value;
                    NotifyOfPropertyChange(nameof(Peer));
                }
            }
        }

        public TransferDetailedFile? DetailedFile
        {
            get => _detailedFile;
            set
            {
                if (!Equals(_detailedFile, value))
                {
                    _detailedFile = value;
                    NotifyOfPropertyChange(nameof(DetailedFile));
                }
            }
        }

        public long TotalFileSize
        {
            get => _totalFileSize;
            set
            {
                if (_totalFileSize != value)
                {
                    _totalFileSize = value;
                    NotifyOfPropertyChange(nameof(TotalFileSize));
                }
            }
        }

        public bool? HeaderIsChecked
        {
            get => _headerIsChecked;
            set
            {
                if (_headerIsChecked != value)
                {
                    _headerIsChecked = value;
                    NotifyOfPropertyChange(nameof(HeaderIsChecked));
                }
            }
        }

        public FileSharingTransfersPendingDownloadsViewModel(ITransfersEntities transfers)
        {
            // Subscribed before any item exists, so every later addition gets its property-change
            // handlers and refreshes the badge and size.
            Items.CollectionChanged += ItemsOnCollectionChanged;

            _transfers = transfers;
            BadgeIsHidden = !Items.Any();
            Name = TranslationKeys.FileSharingTransfersCategoriesTab2.GetValue();
        }

        public void FillTree()
        {
            // Clearing raises a collection notification without new items, so only the badge, the
            // emptiness flag and the size are refreshed.
            Items.Clear();

            Refresh();

            // Without a device address the tree stays empty after the clear.
            if (string.IsNullOrEmpty(DeviceIp))
            {
                return;
            }

            var peers = _transfers.GetUserIncomingPendingSessions(DeviceIp!);

            if (peers.Count == 0)
            {
                return;
            }

            foreach (var session in peers)
            {
                PopulatePeerSession(session);
            }

            RefreshTotalSize();
        }

        /// <summary>
        /// Pushes the current header value, null included, onto every top-level item and all its
        /// descendants, then recomputes the selected size.
        /// </summary>
        public void HeaderCheckboxPressed()
        {
            var headerIsChecked = HeaderIsChecked;

            foreach (SelectableItemModel item in Items)
            {
                UpdateItemCheckStatus(item, headerIsChecked);
            }

            RefreshTotalSize();
        }

        public IEnumerable<SelectableItemModel> EnumerateSelectedFiles()
        {
            // Folders never count, because EnumerateFiles yields only the leaves reached through
            // Children.
            return EnumerateFiles().Where(f => f.IsChecked == true);
        }

        /// <summary>
        /// All four handlers ignore the event payload and the token, rebuild the whole tree, and
        /// complete synchronously.
        /// </summary>
        public Task Handle(FileShareRequestedEvent e, CancellationToken ct)
        {
            FillTree();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareStartedEvent e, CancellationToken ct)
        {
            FillTree();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareErrorEvent e, CancellationToken ct)
        {
            FillTree();

            return Task.CompletedTask;
        }

        public Task Handle(FileShareRefreshViewsEvent e, CancellationToken ct)
        {
            FillTree();

            return Task.CompletedTask;
        }

        /// <summary>
        /// The session's root node itself gets no item; each of its direct children becomes a
        /// top-level entry.
        /// </summary>
        private void PopulatePeerSession(Session session)
        {
            foreach (var child in session.Root.Children)
            {
                PopulateSessionNode(session, child, null);
            }
        }

        private void PopulateSessionNode(Session session, SessionNode node, SelectableItemModel? parentTreeItem)
        {
            // A node with no children is typed File, and any node with children is typed Folder.
            var treeItem = new SelectableItemModel(
                parentTreeItem,
                node.FileName,
                node.FullPath,
                node.Id,
                node.Children.Length == 0 ? ItemType.File : ItemType.Folder
            )
            {
                Size = node.Size,
                Transfer = session.SessionId
            };

            foreach (var child in node.Children)
            {
                // The subtree is built before the item is added to Items, so the subscription made
                // at addition reaches every descendant.
                treeItem.Children.Add(CreateSessionNodeChild(child, treeItem));
            }

            // Set before Items.Add, so this change fires while nothing is subscribed yet and does
            // not trigger the header or size handlers.
            treeItem.IsChecked = true;
            Items.Add(treeItem);
        }

        private static SelectableItemModel CreateSessionNodeChild(
            SessionNode node,
            SelectableItemModel parentTreeItem)
        {
            // Transfer is copied from the parent, so every node in a subtree carries the SessionId
            // given to its top-level item.
            var treeItem = new SelectableItemModel(
                parentTreeItem,
                node.FileName,
                node.FullPath,
                node.Id,
                node.Children.Length == 0 ? ItemType.File : ItemType.Folder
            )
            {
                Size = node.Size,
                Transfer = parentTreeItem.Transfer
            };

            foreach (var child in node.Children)
            {
                var treeItemChild = CreateSessionNodeChild(child, treeItem);

                treeItem.Children.Add(treeItemChild);
            }

            treeItem.IsChecked = true;

            return treeItem;
        }

        private void ItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Subscription happens first, so the new item's later checkbox changes are tracked
            // before the badge and size are recomputed.
            SubscribeOnPropertyChangedForNewItem(e);

            NotifyOfPropertyChange(nameof(IsTreeEmpty));
            BadgeIsHidden = !Items.Any();
            RefreshTotalSize();
        }

        internal IEnumerable<SelectableItemModel> EnumerateFiles()
        {
            return Items
                .OfType<SelectableItemModel>()
                .SelectMany(it => it.GetLeafsOf(i => i.Children));
        }

        private void OnItemPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetHeaderCheckboxState();
            RefreshTotalSize();
        }

        private void SetHeaderCheckboxState()
        {
            if (!IsTreeEmpty)
            {
                // Compares only the top-level items. For example, [true, true] gives true and
                // [true, false] gives null, the mixed state.
                HeaderIsChecked = SelectableItemModel.HasSameValue(Items.OfType<SelectableItemModel>().ToArray())
                    ? Items.OfType<SelectableItemModel>().FirstOrDefault()?.IsChecked
                    : null;
                AnySelectedChanged?.Invoke(this, HeaderIsChecked ?? true);
            }
        }

        private void RefreshTotalSize()
        {
            // With checked leaves of 100 and 250 bytes and an unchecked leaf of 400, the total is
            // 350.
            TotalFileSize = EnumerateSelectedFiles().Sum(f => f.Size);
        }

        private static void UpdateItemCheckStatus(SelectableItemModel item, bool? checkedValue)
        {
            item.IsChecked = checkedValue;

            foreach (var child in item.Children)
            {
                UpdateItemCheckStatus(child, checkedValue);
            }
        }

        private void SubscribeOnPropertyChangedForNewItem(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Takes the first SelectableItemModel among the new items. PopulateSessionNode
                // adds one item per Add call, so each top-level item gets its own notification.
                var newItem = e.NewItems.FirstOrDefaultOfType<SelectableItemModel>();
                newItem!.PropertyChanged += OnItemPropertyChanged;
                SubscribeOnPropertyChangedForItemChildren(newItem);
            }
        }

        private void SubscribeOnPropertyChangedForItemChildren(SelectableItemModel? item)
        {
            foreach (var child in item!.Children)
            {
                child.PropertyChanged += OnItemPropertyChanged;
                // Recurses so that a folder holding two files ends up with handlers on the folder
                // and on both files.
                SubscribeOnPropertyChangedForItemChildren(child);
            }
        }
    }
}
