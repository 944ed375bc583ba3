using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing;

/// <summary>
/// Open the file transfer history.
/// </summary>
public record DalroFenShowFileTransferHistory : IEvent;
