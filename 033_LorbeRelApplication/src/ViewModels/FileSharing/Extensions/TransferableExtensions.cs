/*
 * Builds and maintains a tree of TransferableItemModel objects that mirrors a file-sharing
 * session's node tree. ToTransfers converts the root's children recursively and attaches device,
 * peer and owner details to every item. The Update overloads later copy size, progress and status
 * from fresh session nodes and prune items whose nodes are gone. Remove deletes one item by file
 * ID and recomputes the totals of each ancestor. Items are matched to nodes by comparing FileId
 * with the node Id.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Session = BrareVan.DalroFen.Entities.Sessions.Session;

namespace LorbeRel.Application.ViewModels.FileSharing.Extensions;

internal static class TransferableExtensions
{
    public static TransferableItemModel[] ToTransfers(this Session session, MeshnetDeviceModel device)
    {
        return session.Root.Children.ToTransferableNodes(session, null, device).ToArray();
    }

    private static IEnumerable<TransferableItemModel> ToTransferableNodes(
        this IEnumerable<SessionNode> nodes,
        Session session,
        TransferableItemModel? parent,
        MeshnetDeviceModel device)
    {
        return nodes.Select(x => x.ToTransfer(session, parent, device));
    }

    private static TransferableItemModel ToTransfer(
        this SessionNode node,
        Session session,
        TransferableItemModel? parent,
        MeshnetDeviceModel device)
    {
        // The nickname and owner email depend only on the device and the peer, yet they are
        // recomputed for every node so each item carries its own copy.
        MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexNameFromDevice(
            device.Device,
            session.Peer,
            out string? nickNameResult,
            out string? ownerEmailResult);
        // A node with no children counts as a file, so an empty folder node is treated as a file
        // with a count of one.
        ItemType itemType = node.Children.Length == 0 ? ItemType.File : ItemType.Folder;
        // Folders count what GetLeafsOf yields under each child; for example, a folder holding one
        // file plus a subfolder of two files gives 3 when those leaves are the three files.
        int filesCount = itemType == ItemType.File
            ? 1
            : node.Children
                .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
                .Count();

        var item = new TransferableItemModel(
            parent,
            session.SessionId,
            node.FileName,
            node.Id,
            node.FullPath,
            itemType,
            session.Direction,
            nickNameResult,
            ownerEmailResult)
        {
            CreatedAt = session.CreatedTime,
            Peer = session.Peer,
            FilesCount = filesCount,
            Device = device,
            IsChecked = node.State != SessionNodeStatus.RejectedByPeer,
            IsEnabled = node.State != SessionNodeStatus.RejectedByPeer
        };
        // Update runs before the children are attached, so its child loop finds nothing here; each
        // child is updated in its own recursive call instead.
        Update(item, node);
        var childs = node.Children.ToTransferableNodes(session, item, device);
        item.Children.AddRange(childs);
        return item;
    }

    public static SessionNode? FindChild(this SessionNode node, string id)
    {
        // SingleOrDefault returns null when no child matches and throws if two children share the
        // id.
        return node.Children.SingleOrDefault(sc => id == sc.Id);
    }

    public static TransferableItemModel Update(
        this TransferableItemModel itemToUpdate,
        Session session)
    {
        // Only top-level nodes are searched, and Single throws unless exactly one matches, so this
        // overload suits only root-level items.
        SessionNode sessionModel = session.Root.Children.Single(x => x.Id == itemToUpdate.FileId);

        Update(itemToUpdate, sessionModel);
        return itemToUpdate;
    }

    public static TransferableItemModel Update(
        this TransferableItemModel item,
        SessionNode session)
    {
        item.Size = session.Size;
        item.Transferred = session.Downloaded;
        item.TransferStatus = session.State;
        item.ProgressState = session.ProgressState;
        item.ErrorStatus = session.ErrorId;
        if (session.State == SessionNodeStatus.RejectedByPeer)
        {
            // Rejection only ever clears these flags; no later state sets them back to true.
            item.IsChecked = item.IsEnabled = false;
        }

        // Iterates a snapshot array so children can be removed from the live collection inside the
        // loop.
        foreach (var child in item.Children.ToArray())
        {
            SessionNode? childModel = session.FindChild(child.FileId);
            if (childModel is null)
            {
                // A child whose node no longer exists in the session is dropped together with its
                // whole subtree.
                item.Children.Remove(child);
            }
            else
            {
                Update(child, childModel);
            }
        }

        return item;
    }

    public static bool Remove(this TransferableItemModel @this, string id)
    {
        var removed = false;
        // The search is depth-first, and the loop breaks right after any removal, so the
        // collection is never enumerated again once it has changed.
        foreach (var child in @this.Children)
        {
            if (child.FileId == id)
            {
                @this.Children.Remove(child);
                removed = true;
                break;
            }

            removed = Remove(child, id);
            if (removed)
            {
                // A folder left empty by the removal is removed from this level as well.
                if (child.Children.Count == 0)
                {
                    @this.Children.Remove(child);
                }

                break;
            }
        }

        if (!removed)
        {
            return removed;
        }

        // Every level on the path back up recomputes its totals from its file leaves; for example,
        // removing the size-20 file from a folder holding files of size 10, 20 and 30 gives
        // FilesCount 2 and Size 40.
        List<TransferableItemModel> leaves = @this.Children
            .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
            .Where(x => x.ItemType == ItemType.File)
            .ToList();
        @this.FilesCount = leaves.Count;
        @this.Size = leaves.Sum(x => x.Size);
        @this.Transferred = leaves.Sum(x => x.Transferred);

        return removed;
    }
}
