// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Entities.Sessions;

public enum TransferFinishStatus
{
    Success,
    Canceled,
    Failed,
}
