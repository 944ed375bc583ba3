/*
 * Immutable event carrying one transfer tree item; as a readonly struct, its Item reference is
 * fixed when it is constructed.
 */
using System.Runtime.CompilerServices;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct DeleteTreeItemEvent : IEvent
    {
        public TransferableItemModel Item { get; }

        public DeleteTreeItemEvent(TransferableItemModel item)
        {
            Item = item;
        }
    }
}
