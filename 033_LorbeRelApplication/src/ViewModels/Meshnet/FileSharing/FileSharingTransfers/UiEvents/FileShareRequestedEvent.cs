/*
 * Immutable event carrying a transfer session together with the time it was requested; both are
 * fixed at construction.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareRequestedEvent : IUiEvent
    {
        public Session TransferSession { get; }
        public DateTime RequestedTime { get; }

        public FileShareRequestedEvent(Session transferSession, DateTime requestedTime)
        {
            TransferSession = transferSession;
            RequestedTime = requestedTime;
        }
    }
}
