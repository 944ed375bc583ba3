namespace BrareVan.DalroFen.Entities.Sessions;

public enum TransferFinishedEventReason
{
    Success,
    Rejected,
    ByPeer,
    ByPeerLegacy,
    Incoming,
    Failed,
}
