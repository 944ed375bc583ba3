/*
 * Represents a whole transfer session in the transfer tree. It fixes the item type to Session,
 * passes everything else to TransferableItemModel, and adds a start date that is set once at
 * construction and never changes.
 */
using System;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Application.ViewModels.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

public class ItemTransferSessionModel : TransferableItemModel
{
    public ItemTransferSessionModel(
        ItemTransferSessionModel parent,
        Guid sessionId,
        string name,
        string fileId,
        string fullPath,
        DateTime transferStartDate,
        IEventFacade eventFacade,
        InOut direction,
        string email,
        string melranexName) : base(parent, sessionId, name, fileId, fullPath, ItemType.Session, eventFacade, direction, email, melranexName)
    {
        TransferStartDate = transferStartDate;
    }

    public DateTime TransferStartDate { get; }
}
