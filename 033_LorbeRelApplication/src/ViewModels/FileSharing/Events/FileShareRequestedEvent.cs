/*
 * Immutable event value that carries the session of a requested file transfer and the time the
 * request was made.
 */
using System;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Entities.Sessions;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareRequestedEvent(Session transferSession, DateTime requestedTime) : IBaseEvent
{
    public Session TransferSession { get; } = transferSession;

    public DateTime RequestedTime { get; } = requestedTime;
}
