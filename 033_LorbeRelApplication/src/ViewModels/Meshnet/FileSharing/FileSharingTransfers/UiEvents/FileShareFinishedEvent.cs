/*
 * Immutable event for a finished transfer, carrying the finish record, the session and an update
 * time. Session may be null; the sent view then removes the tree item whose SessionId equals
 * TransferFinished.TransferId instead of refreshing it.
 */
using System;
using MediatR;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareFinishedEvent : IBaseEvent
    {
        public TransferFinishedEvent TransferFinished { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileShareFinishedEvent(TransferFinishedEvent transferFinished, 
            Session session, DateTime updateTime)
        {
            TransferFinished = transferFinished;
            Session = session;
            UpdateTime = updateTime;
        }
    }
}
