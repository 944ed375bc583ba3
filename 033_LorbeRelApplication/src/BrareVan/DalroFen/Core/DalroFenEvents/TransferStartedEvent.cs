using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

public class TransferStartedEvent
{
    public Guid TransferId { get; set; }
}
