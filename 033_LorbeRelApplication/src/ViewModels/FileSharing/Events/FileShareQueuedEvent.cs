/*
 * Immutable event that wraps a single session to announce that its file share has been queued.
 */
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareQueuedEvent : IBaseEvent
{
    public FileShareQueuedEvent(Session session)
    {
        Session = session;
    }

    public Session Session { get; }
}
