// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Core.DalroFenEvents;

/// <summary>
/// The file an event is about, when it is about one file.
/// </summary>
public class TransferEventData
{
    public string? FileId { get; set; }
}
