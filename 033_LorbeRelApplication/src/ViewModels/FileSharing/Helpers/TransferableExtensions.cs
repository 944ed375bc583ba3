/*
 * Turns a file-sharing session tree into a tree of transfer view models and keeps that tree in
 * step with later session snapshots. ToTransfers walks the root's children recursively, builds one
 * model per node, fills it from the node with Update and attaches the converted children. Update
 * copies size, state, error and progress from a node, then recurses into child models by file id
 * and drops any whose node has disappeared. Remove searches the model tree depth-first for an id,
 * then recomputes file count and size on each ancestor along the path.
 */
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ItemType = LorbeRel.Application.ViewModels.FileSharing.Models.ItemType;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers
{
    internal static class TransferableExtensions
    {
        /// <summary>
        /// The root node itself gets no model. Each of its direct children becomes a top-level
        /// model with a null parent, and ToArray forces the lazy Select so the tree is built once.
        /// </summary>
        public static TransferableItemModel[] ToTransfers(this Session session, MeshnetDeviceModel device)
        {
            return
                ToTransferableNodes(session.Root.Children, session, null, device)
                    .ToArray();
        }

        private static IEnumerable<TransferableItemModel> ToTransferableNodes(
            this IEnumerable<SessionNode> nodes,
            Session session,
            TransferableItemModel parent,
            MeshnetDeviceModel device)
        {
            return nodes.Select(x => x.ToTransfer(session, parent, device));
        }

        private static TransferableItemModel ToTransfer(
            this SessionNode node,
            Session session,
            TransferableItemModel parent,
            MeshnetDeviceModel device)
        {
            // Called with the same device and peer for every node of the session.
            MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexNameFromDevice(
                device.Device,
                session.Peer,
                out string email,
                out string melranexName);

            // A node with no children is typed as a file, so an empty folder also counts as a file
            // with a count of 1. A folder's count is the number of items GetLeafsOf yields for its
            // children, descending through Children.
            ItemType itemType = node.Children.Length == 0 ? ItemType.File : ItemType.Directory;

            // Calculate files count in transferable item node folder.
            int filesCount =
                itemType is ItemType.File
                    ? 1
                    : node
                        .Children
                        .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
                        .Count();

            // Rejected nodes start unchecked and disabled. Opening the file location on failure is
            // enabled only for outgoing sessions.
            TransferableItemModel item = new(
                parent,
                session.SessionId,
                node.FileName,
                node.Id,
                node.FullPath,
                itemType,
                null,
                session.Direction,
                email,
                melranexName)
            {
                IsOpenFileLocationOnFailEnabled = session.Direction is InOut.Outgoing,
                CreatedAt = session.CreatedTime,
                Peer = session.Peer,
                FilesCount = filesCount,
                Device = device,
                IsChecked = node.State is not SessionNodeStatus.Rejected,
                IsEnabled = node.State is not SessionNodeStatus.Rejected
            };

            // Each child model is updated inside its own ToTransfer call as it is built, before it
            // is attached below.
            item.Update(node);

            // This item is passed as parent, so the subtree is built depth-first.
            var transferableItems = node.Children.ToTransferableNodes(session, item, device);
            item.Children.AddRange(transferableItems);

            return item;
        }

        /// <summary>
        /// Locates child node in session node origin by File Id.
        /// </summary>
        public static SessionNode? FindChild(this SessionNode node, string id)
        {
            // Only direct children are searched. SingleOrDefault gives null when no child has the
            // id and throws if two children share it.
            return node.Children.SingleOrDefault(sc => id == sc.Id);
        }

        public static TransferableItemModel Update(this TransferableItemModel itemToUpdate, Session session)
        {
            // Only the root's direct children are searched, and Single throws if the file id is
            // absent or appears twice, so this suits top-level items only.
            var itemToUpdated = session.Root.Children.Single(x => x.Id == itemToUpdate.FileId);

            itemToUpdate.Update(itemToUpdated);

            return itemToUpdate;
        }

        public static TransferableItemModel Update(this TransferableItemModel item, SessionNode session)
        {
            item.Size                = session.Size;
            item.TransferStatus      = session.State;
            item.ErrorStatus         = session.ErrorId;
            item.DownloadedPercent   = session.GetDownloadedPercent();

            // Rejection only clears the flags. A later state that is not rejected does not set
            // them back.
            if (session.State is SessionNodeStatus.Rejected)
            {
                item.IsChecked = item.IsEnabled = false;
            }

            // Only existing child models are refreshed. Session nodes that have no model are not
            // added here.
            for (var i = 0; i < item.Children.Count; i++)
            {
                TransferableItemModel? itemChild    = item.Children[i];
                SessionNode?           sessionChild = session.FindChild(itemChild.FileId);

                // When item not found at session means it was removed on transfer, deleting it from ui too.
                if (sessionChild == null)
                {
                    item.Children.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the next child, which has shifted into
                    // slot i, from being skipped.
                    i--;

                    continue;
                }

                itemChild.Update(sessionChild);
            }

            return item;
        }

        /// <summary>Removes item based on ID from tree view hierarchy.</summary>
        /// <param name="this">Parent node from which child will be removed.</param>
        /// <param name="id">ID of a <see cref="TransferableItemModel"/> that must be removed.</param>
        /// <returns>Flag whether an item was removed. Returns true if it was removed, otherwise false.</returns>
        public static bool Remove(this TransferableItemModel @this, string id)
        {
            // The first match anywhere in the tree stops the search, so only one item is removed
            // even if ids repeat.
            bool isRemoved = false;
            foreach (TransferableItemModel currentChild in @this.Children)
            {
                if (currentChild.FileId != id)
                {
                    isRemoved = Remove(currentChild, id);
                    if (isRemoved)
                    {
                        // A child emptied by a removal below it is pruned too, so emptied folders
                        // disappear. This repeats at each level of the recursion.
                        if (currentChild.Children.Count == 0)
                        {
                            @this.Children.Remove(currentChild);
                        }

                        break;
                    }

                    continue;
                }

                // The loop breaks right after each Remove, so the collection is never enumerated
                // after it has changed.
                @this.Children.Remove(currentChild);

                isRemoved = true;

                break;
            }

            // When nothing was found, this node's count and size stay unchanged.
            if (!isRemoved)
            {
                return isRemoved;
            }

            // Only leaves typed File are counted. For example, if GetLeafsOf yields two file
            // leaves of 10 and 20 bytes, FilesCount becomes 2 and Size becomes 30.
            var filesCount =
                @this
                    .Children
                    .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
                    .Where(x => x.ItemType is ItemType.File)
                    .ToList();

            @this.FilesCount = filesCount.Count;
            @this.Size = filesCount.Sum(x => x.Size);

            return isRemoved;
        }
    }
}
