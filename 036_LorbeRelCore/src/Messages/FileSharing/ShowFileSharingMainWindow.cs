using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing;

#nullable enable
/// <summary>
/// Opens the main window on the file sharing tab; Next, when given, is the event the caller
/// wants shown there (the transfer history).
/// </summary>
public sealed record ShowFileSharingMainWindow(IBaseEvent? Next = null) : IUiEvent;
#nullable disable
