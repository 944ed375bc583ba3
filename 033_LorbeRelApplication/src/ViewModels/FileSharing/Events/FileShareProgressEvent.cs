/*
 * Immutable event value that bundles a transfer-progress event with its session and the time of
 * the update; each property returns the matching constructor argument unchanged.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareProgressEvent(
    TransferProgressEvent transferProgress,
    Session session,
    DateTime updateTime) : IBaseEvent
{
    public TransferProgressEvent TransferProgress { get; } = transferProgress;

    public Session Session { get; } = session;

    public DateTime UpdateTime { get; } = updateTime;
}
