/*
 * Immutable event carrying a single transfer tree item; the Item reference is set once in the
 * constructor and cannot change afterwards.
 */
using System.Runtime.CompilerServices;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct CancelTreeItemTransferEvent : IEvent
    {
        public TransferableItemModel Item { get; }

        public CancelTreeItemTransferEvent(TransferableItemModel item)
        {
            Item = item;
        }
    }
}
