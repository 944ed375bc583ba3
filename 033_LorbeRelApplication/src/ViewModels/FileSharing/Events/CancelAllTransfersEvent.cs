/*
 * Immutable in-process event that carries a direction and a peer string, the parameters for
 * cancelling all transfers that match them.
 */
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Entities.Sessions;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct CancelAllTransfersEvent : IBaseEvent
{
    public CancelAllTransfersEvent(
        InOut direction,
        string peer)
    {
        Direction = direction;
        Peer = peer;
    }

    public InOut Direction { get; }
    public string Peer { get; }
}
