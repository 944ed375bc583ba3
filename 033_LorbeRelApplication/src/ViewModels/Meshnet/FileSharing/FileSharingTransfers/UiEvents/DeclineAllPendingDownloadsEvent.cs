using System;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    /// <summary>
    /// This event declines all pending downloads (with status <see cref="BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Pending"/>)
    /// from a selected session
    /// </summary>
    public readonly struct DeclineAllPendingDownloadsEvent : IUiEvent
    {
        /// <summary>
        /// Id of the session whose pending downloads are declined.
        /// </summary>
        public Guid SessionId { get; }

        public DeclineAllPendingDownloadsEvent(Guid sessionId)
        {
            SessionId = sessionId;
        }
    }
}
