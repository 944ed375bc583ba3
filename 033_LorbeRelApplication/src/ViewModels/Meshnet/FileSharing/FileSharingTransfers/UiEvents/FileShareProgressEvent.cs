/*
 * Immutable progress event carrying the progress record, the session and an update time.
 * FileShareProgressEventDataUpdate.ToUiEvent builds one of these from the same three values, so
 * both types hold the same data.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareProgressEvent : IUiEvent
    {
        public TransferProgressEvent TransferProgress { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileShareProgressEvent(TransferProgressEvent transferProgress, 
            Session session, DateTime updateTime)
        {
            TransferProgress = transferProgress;
            Session = session;
            UpdateTime = updateTime;
        }
    }
}
