/*
 * Immutable event for a paused transfer, carrying the pause record, the session and its update
 * time. The sent view uses the last two to refresh that session's tree and its badge.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileSharePausedEvent : IUiEvent
    {
        public TransferPausedEvent TransferPaused { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileSharePausedEvent(TransferPausedEvent transferPaused,
            Session session, DateTime updateTime)
        {
            TransferPaused = transferPaused;
            Session = session;
            UpdateTime = updateTime;
        }
    }
}
