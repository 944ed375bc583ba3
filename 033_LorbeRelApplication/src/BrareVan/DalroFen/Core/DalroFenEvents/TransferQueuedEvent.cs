using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

public class TransferQueuedEvent
{
    public Guid TransferId { get; set; }
}
