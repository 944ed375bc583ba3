/*
 * Immutable event naming a session to remove and, optionally, one file in it; FileId stays null
 * when only the session id is given.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareRemovedEvent : IUiEvent
    {
        public Guid SessionId { get; }
        public string FileId { get; }

        public FileShareRemovedEvent(in Guid sessionId)
        {
            FileId = null;
            SessionId = sessionId;
        }
        
        public FileShareRemovedEvent(in Guid sessionId, string fileId)
            : this(in sessionId)
        {
            FileId = fileId;
        }
    }
}
