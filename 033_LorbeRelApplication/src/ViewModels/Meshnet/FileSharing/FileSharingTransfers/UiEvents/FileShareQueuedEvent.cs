/*
 * Immutable event for a queued transfer, holding the session and the queue record. Unlike the
 * other transfer events it carries no update time, and its constructor takes the session first.
 */
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareQueuedEvent : IBaseEvent
    {
        public TransferQueuedEvent TransferQueued { get; }
        public Session Session { get; }

        public FileShareQueuedEvent(Session session, TransferQueuedEvent transferQueued)
        {
            Session = session;
            TransferQueued = transferQueued;
        }
    }
}
