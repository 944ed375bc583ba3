/*
 * Readonly struct user-journey event carrying a transfer Guid and a file id string, both fixed at
 * construction.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing;

public readonly struct DalroFenAcceptFileTransfer(Guid transferIdentifier, string fileId) : IUserJourneyEvent
{
    public Guid TransferIdentifier { get; } = transferIdentifier;

    public string FileId { get; } = fileId;
}
