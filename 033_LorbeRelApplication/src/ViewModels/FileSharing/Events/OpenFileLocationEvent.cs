/*
 * Immutable event value that identifies a file by transfer id and file id.
 */
using System;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public readonly struct OpenFileLocationEvent(Guid transferId, string fileId) : IBaseEvent
{
    public Guid TransferId { get; } = transferId;

    public string FileId { get; } = fileId;
}
