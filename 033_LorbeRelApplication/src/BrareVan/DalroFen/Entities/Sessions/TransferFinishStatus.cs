namespace BrareVan.DalroFen.Entities.Sessions;

public enum TransferFinishStatus
{
    Success,
    Canceled,
    Failed,
}
