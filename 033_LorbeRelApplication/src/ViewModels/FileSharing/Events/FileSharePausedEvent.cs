/*
 * Immutable event that pairs a transfer-paused event from the file-sharing library with the
 * affected session and an update time, so subscribers receive the pause, the session state and the
 * timestamp together.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileSharePausedEvent : IBaseEvent
{
    public FileSharePausedEvent(TransferPausedEvent transferPaused, Session session, DateTime updateTime)
    {
        TransferPaused = transferPaused;
        Session = session;
        UpdateTime = updateTime;
    }

    public TransferPausedEvent TransferPaused { get; }
    public Session Session { get; }
    public DateTime UpdateTime { get; }
}
