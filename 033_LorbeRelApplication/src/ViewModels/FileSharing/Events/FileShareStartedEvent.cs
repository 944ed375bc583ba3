/*
 * Immutable event that pairs a transfer-started event from the file-sharing library with the
 * affected session and an update time, so subscribers receive the start, the session state and the
 * timestamp together.
 */
using System;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareStartedEvent : IBaseEvent
{
    public FileShareStartedEvent(TransferStartedEvent transferStarted, Session session, DateTime updateTime)
    {
        TransferStarted = transferStarted;
        Session = session;
        UpdateTime = updateTime;
    }

    public TransferStartedEvent TransferStarted { get; }
    public Session Session { get; }
    public DateTime UpdateTime { get; }
}
