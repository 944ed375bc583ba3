/*
 * Immutable event naming a removed session, or one file within it. The single-argument constructor
 * leaves FileId null, so a null FileId means the event refers to the session as a whole.
 */
using System;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct FileShareRemovedEvent : IBaseEvent
{
    public FileShareRemovedEvent(in Guid sessionId)
    {
        FileId = null;
        SessionId = sessionId;
    }

    public FileShareRemovedEvent(in Guid sessionId, string fileId)
        : this(sessionId)
    {
        FileId = fileId;
    }

    public Guid SessionId { get; }
    public string? FileId { get; }
}
