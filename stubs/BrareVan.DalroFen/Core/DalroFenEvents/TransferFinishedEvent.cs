// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

public class TransferFinishedEvent
{
    public Guid TransferId { get; set; }

    public TransferFinishedEventReason Reason { get; set; }

    public TransferEventData AdditionalEventData { get; set; } = new();
}
