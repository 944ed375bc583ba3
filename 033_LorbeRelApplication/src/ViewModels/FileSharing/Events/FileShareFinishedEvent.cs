/*
 * Immutable event value that bundles a finished-transfer event with the session it belongs to and
 * the update time; each property just returns its constructor argument.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareFinishedEvent(
    TransferFinishedEvent transferFinished,
    Session session,
    DateTime updateTime) : IBaseEvent
{
    public TransferFinishedEvent TransferFinished { get; } = transferFinished;

    public Session Session { get; } = session;

    public DateTime UpdateTime { get; } = updateTime;
}
