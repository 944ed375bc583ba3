/*
 * Immutable event pairing the finished-with-error transfer record with its session and an update
 * time. The sent view reads only Session and UpdateTime, refreshing that session's tree with them
 * and recomputing the badge.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareErrorEvent : IUiEvent
    {
        public TransferFinishedEvent TransferWithErrorState { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileShareErrorEvent(TransferFinishedEvent transferWithErrorState, 
            Session session, DateTime updateTime)
        {
            TransferWithErrorState = transferWithErrorState;
            Session = session;
            UpdateTime = updateTime;
        }
    }
}
