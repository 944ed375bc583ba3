/*
 * Builds, fills and refreshes transfer tree items from session nodes. BuildTransferableItemModel
 * and SetStatusesFromDatabase create items whose size, state, error and percent are copied from
 * stored nodes. RefreshProgressInTree later walks an existing item tree alongside the matching
 * node tree, pairing children by file name. RemoveFirstWhere deletes a single item from a bindable
 * collection.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Meshnet;
using ItemType = LorbeRel.Application.ViewModels.FileSharing.Models.ItemType;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers;

internal static class TransferableItemModelUtilities
{
    public static TransferableItemModel BuildTransferableItemModel(Session session,
        SessionNode node,
        TransferableItemModel parent,
        IEventFacade eventFacade,
        bool isOpenFileLocationOnFailEnabled,
        MeshnetDevice device)
    {
        MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexNameFromDevice(device, session.Peer, out var username, out var melranexName);
        // The type depends only on child count: a node with zero children becomes File, and any
        // other becomes Folder.
        var i = new TransferableItemModel(parent,
            session.SessionId,
            node.FileName,
            node.Id,
            node.FullPath,
            node.Children.Length == 0 ? ItemType.File : ItemType.Folder,
            eventFacade,
            session.Direction,
            username,
            melranexName)
        {
            IsOpenFileLocationOnFailEnabled = isOpenFileLocationOnFailEnabled,
            CreatedAt = session.CreatedTime
        };
        SetStatusesFromDatabase(i, node);

        return i;
    }

    public static void SetStatusesFromDatabase(this TransferableItemModel treeVewItemModel, SessionNode node)
    {
        treeVewItemModel.Size = node.Size;
        treeVewItemModel.TransferStatus = node.State;
        treeVewItemModel.ErrorStatus = node.ErrorId;
        treeVewItemModel.DownloadedPercent = node.GetDownloadedPercent();
    }

    /// <summary>
    /// Removes only the first item of type T that matches the predicate; returns false when none
    /// matches.
    /// </summary>
    internal static bool RemoveFirstWhere<T>(this BindableCollection<ItemModelBase> collection, Func<T, bool> predicate)
        where T : ItemModelBase
    {
        var item = collection.OfType<T>().FirstOrDefault(predicate);
        return item != null && collection.Remove(item);
    }

    public static void RefreshProgressInTree(
        TransferableItemModel viewModelSessionNode, SessionNode sessionNode, DateTime updatedTime)
    {
        if (viewModelSessionNode is null || sessionNode is null)
        {
            return;
        }
        
        // Drops out-of-order updates: if the item was last updated at time 5 and this update is
        // stamped 3, nothing in this subtree changes. An equal stamp still applies.
        if (viewModelSessionNode.Updated > updatedTime)
        {
            return;
        }

        viewModelSessionNode.Updated = updatedTime;
        viewModelSessionNode.DownloadedPercent = viewModelSessionNode.GetDownloadedPercent(sessionNode.Downloaded);
        viewModelSessionNode.TransferStatus = sessionNode.State;
        viewModelSessionNode.ErrorStatus = sessionNode.ErrorId;

        // Children are paired by name. A child with no matching node gets null, and the recursive
        // call returns at once, leaving that branch unchanged.
        foreach (var child in viewModelSessionNode.Children)
        {
            var childSession = GetChildSessionNode(sessionNode, child);
            RefreshProgressInTree(child, childSession, updatedTime);
        }
    }

    private static SessionNode GetChildSessionNode(SessionNode sessionNode, TransferableItemModel child)
    {
        return sessionNode.Children.FirstOrDefault(childSession => childSession.FileName == child.Name);
    }
}
