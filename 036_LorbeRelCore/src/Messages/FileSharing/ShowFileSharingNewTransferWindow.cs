/*
 * Parameterless event record, named for showing the file-sharing new transfer window.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.FileSharing;

public record ShowFileSharingNewTransferWindow : IBaseEvent;
