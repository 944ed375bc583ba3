// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

public class TransferProgressEvent
{
    public Guid TransferId { get; set; }

    public string? FileId { get; set; }

    public long Transferred { get; set; }
}
