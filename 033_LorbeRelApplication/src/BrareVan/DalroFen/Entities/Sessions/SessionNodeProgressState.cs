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
