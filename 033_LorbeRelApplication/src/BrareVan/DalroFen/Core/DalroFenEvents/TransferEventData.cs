namespace BrareVan.DalroFen.Core.DalroFenEvents;

/// <summary>
/// The file an event is about, when it is about one file.
/// </summary>
public class TransferEventData
{
    public string? FileId { get; set; }
}
