/*
 * Immutable progress event with the same three values as FileShareProgressEvent. The sent view
 * handles this type directly, refreshing tree progress with Session and UpdateTime but leaving the
 * badge unchanged.
 */
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareProgressEventDataUpdate : IUiEvent
    {
        public TransferProgressEvent TransferProgress { get; }
        public Session Session { get; }
        public DateTime UpdateTime { get; }

        public FileShareProgressEventDataUpdate(TransferProgressEvent transferProgress,
            Session session, DateTime updateTime)
        {
            TransferProgress = transferProgress;
            Session = session;
            UpdateTime = updateTime;
        }

        /// <summary>
        /// Copies all three values unchanged into a new FileShareProgressEvent.
        /// </summary>
        public FileShareProgressEvent ToUiEvent()
        {
            return new FileShareProgressEvent(TransferProgress, Session, UpdateTime);
        }
    }
}
