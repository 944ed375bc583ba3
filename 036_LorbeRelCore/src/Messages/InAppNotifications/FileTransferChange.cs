/*
 * Readonly struct UI event carrying a single transfer Guid, fixed at construction.
 */
namespace LorbeRel.Core.Messages.InAppNotifications;

using System;
using LorbeRel.Core.Interfaces.Messaging;

public readonly struct FileTransferChange(Guid transfer) : IUiEvent
{
    public Guid Transfer { get; } = transfer;
}
