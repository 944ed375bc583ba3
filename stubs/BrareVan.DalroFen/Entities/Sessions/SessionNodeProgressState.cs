// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Entities.Sessions;

public enum SessionNodeProgressState
{
    None,
    Queued,
    InProgress,
    Paused,
    Completed,
    Failed,
}
