// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// State of a transfer or of one file in it, as the file sharing library reports it.
/// </summary>
public enum SessionNodeStatus
{
    Pending,
    PendingInAskPerm,
    PendingOutInProgress,
    PendingOutRejectSend,
    PendingReject,
    RequestQueued,
    RequestRejected,
    TransferPending,
    WaitingEsAccept,
    Active,
    InProgress,
    InFlight,
    Ongoing,
    TransferActive,
    OkPausedByRequest,
    Paused,
    Incomplete,
    Finished,
    FinishedSuccessfully,
    Done,
    Finalized,
    Rejected,
    RejectedByPeer,
    Canceled,
    Failed,
}
