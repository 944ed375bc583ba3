/*
 * A read-only MediatR notification value carrying the transfer id and file id of one file, both
 * set once in the constructor.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using System;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct OpenFileLocationEvent : IBaseEvent, INotification
    {
        public OpenFileLocationEvent(Guid transferId, string fileId)
        {
            TransferId = transferId;
            FileId = fileId;
        }

        public Guid TransferId { get; }
        public string FileId { get; }
    }
}
