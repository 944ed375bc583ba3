/*
 * Immutable event for a started transfer, carrying the start record, the session and an update
 * time. The sent view refreshes that session's tree with the last two and recomputes the badge.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareStartedEvent : IUiEvent
    {
        public TransferStartedEvent TransferStarted { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileShareStartedEvent(TransferStartedEvent transferStarted,
            Session session, DateTime updateTime)
        {
            TransferStarted = transferStarted;
            Session = session;
            UpdateTime = updateTime;
        }
    }
}
