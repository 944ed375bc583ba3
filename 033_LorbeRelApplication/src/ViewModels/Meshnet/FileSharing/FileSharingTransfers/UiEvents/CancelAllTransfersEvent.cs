/*
 * Carries the transfer direction and peer IP for a cancel-all request; the sent view publishes it
 * with Outgoing and its DeviceIp and awaits its handling.
 */
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct CancelAllTransfersEvent : IEvent
    {
        public InOut Direction { get; }
        public string Peer { get; }

        public CancelAllTransfersEvent(InOut direction, string peer)
        {
            Direction = direction;
            Peer = peer;
        }
    }
}
