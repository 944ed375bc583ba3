/*
 * Readonly struct user-journey event carrying one transfer Guid; a default instance holds
 * Guid.Empty.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing;

public readonly struct DalroFenCancelTransfer(Guid transfer) : IUserJourneyEvent
{
    public Guid Transfer { get; } = transfer;
}
