/*
 * Immutable in-process event that holds only the identifier of the session whose pending downloads
 * are to be declined.
 */
using System;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct DeclineAllPendingDownloadsEvent : IBaseEvent
{
    public DeclineAllPendingDownloadsEvent(Guid sessionId)
    {
        SessionId = sessionId;
    }

    public Guid SessionId { get; }
}
